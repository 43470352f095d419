/*
 * Checks the network logger against a local LogServer. Logger builds a RemoteLog object and sets
 * its private host and port inside EngineHost.Build; the handshake is already recorded when Logger
 * returns. The server keeps the handshake fields and forwarded lines, and its Answer decides
 * whether the logger accepts the connection. Application.HasLogListeners shows whether the logger
 * hooked the log.
 */
using System;
using System.Threading;
using DRARITEC.NetLog;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Bears.Tests
{
    public class RemoteLogTests
    {
        [Fact]
        public void NetLoggerHandshakesAndForwardsTheLogAcrossScenes()
        {
            Game.Start();
            var server = new LogServer();
            server.Start();
            try
            {
                var logger = Logger(server.Port);
                Assert.Equal(new[] { "hello", Application.bundleIdentifier, Application.version, SystemInfo.deviceName,
                    SystemInfo.deviceModel, SystemInfo.deviceType.ToString(), SystemInfo.operatingSystem }, server.Handshake);

                SceneManager.LoadScene("Map");
                EngineHost.Step();
                // A destroyed component compares equal to null, so this checks that the logger
                // survived the scene change.
                Assert.True(logger != null);
                Debug.Log("bear says hi");
                EngineHost.Step();
                // Forwarded lines carry an [L] prefix and end in a newline. Delivery is
                // asynchronous, so the last received line is polled.
                Assert.True(Until(() => server.Lines.Length > 0 && server.Lines[server.Lines.Length - 1].StartsWith("[L] bear says hi\n")));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void WrongAnswerOrNoServerLeavesLoggingUnhooked()
        {
            Game.Start();
            var server = new LogServer { Answer = "busy" };
            server.Start();
            try
            {
                // A reply other than the expected one must leave logging unhooked after the hello.
                Logger(server.Port);
                Assert.Equal("hello", server.Handshake[0]);
                Assert.False(Application.HasLogListeners);
            }
            finally
            {
                server.Stop();
            }
            // With the server stopped, a new logger cannot connect and must not hook the log
            // either.
            Logger(server.Port);
            Assert.False(Application.HasLogListeners);
        }

        private static bool Until(Func<bool> done)
        {
            // Polls every 10 ms for up to ten seconds without stepping frames, because the log
            // server receives lines on its own.
            for (var clock = System.Diagnostics.Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < 10;) Thread.Sleep(10);
            return done();
        }

        private static NetLogger Logger(int port)
        {
            NetLogger logger = null;
            EngineHost.Build(() =>
            {
                logger = new GameObject("RemoteLog").AddComponent<NetLogger>();
                EngineHost.SetField(logger, "_host", "127.0.0.1");
                EngineHost.SetField(logger, "_port", port);
            });
            return logger;
        }
    }
}
