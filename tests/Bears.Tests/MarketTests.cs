/*
 * Drives the game end to end against a local market server to check how the market page is copied
 * to the device and shown. Server builds a fresh temporary folder for the device language and
 * starts serving it. Each test stops the server in a finally block, so a failed assertion still
 * releases it. Game.Start or Game.Restart boots the game, and Until steps frames until the
 * MarketController reports it is ready; only then can the copy under Local() be read. The first
 * test follows the page through the parental gate, a pause and resume, and a store link; the
 * second checks deletions and a restart with no server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DRARITEC.Market;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class MarketTests
    {
        [Fact]
        public void MarketPageSynchronisesShowsAndOpensTheStore()
        {
            var server = Server(out _);
            try
            {
                Game.Start();
                var market = Game.Find<MarketController>("MarketController");
                // Downloads run in the background, so the readiness flag is polled for up to ten
                // seconds rather than checked once.
                Assert.True(Until(() => market.IsReadyToShowMarket));

                var local = Local();
                Assert.Equal("<html>market</html>", File.ReadAllText(Path.Combine(local, "android_index.html")));
                Assert.Equal("logo", File.ReadAllText(Path.Combine(local, "logo.png")));
                // The manifest maps each downloaded file name to an integer. Only its keys are
                // checked, sorted so the comparison does not depend on dictionary order.
                var manifest = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(Path.Combine(local, "android_files.json")));
                Assert.Equal(new[] { "android_index.html", "logo.png" }, manifest.Keys.OrderBy(k => k));

                // A wrong gate answer must leave no web view, so the second click starts the flow
                // again from the button.
                Game.Click(GameObject.Find("MarketButton"));
                Game.AnswerGate(false);
                Assert.Null(GameObject.Find("WebView"));
                Game.Click(GameObject.Find("MarketButton"));
                Game.AnswerGate(true);
                var view = GameObject.Find("WebView").GetComponent<UniWebView>();
                Assert.True(view.Shown);
                // The view is expected to load the local copy as a file URI, not the server
                // address.
                var page = new Uri(Path.Combine(local, "android_index.html")).AbsoluteUri;
                Assert.Equal(page, view.url);

                // Pausing hides the view. After resuming and one frame, it must be shown again on
                // the same local page, and the lookup is repeated in case the object was replaced.
                market.SendMessage("OnApplicationPause", true);
                Assert.False(view.Shown);
                market.SendMessage("OnApplicationPause", false);
                EngineHost.Step();
                view = GameObject.Find("WebView").GetComponent<UniWebView>();
                Assert.True(view.Shown);
                Assert.Equal(page, view.url);
                // A page link with the uniwebview scheme is expected to become a single store
                // details URL carrying the same package id.
                view.ReceivePageUrl("uniwebview://com.example.bears");
                Assert.Equal("market://details?id=com.example.bears", EngineHost.OpenedUrls.Single());
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ServerDeletionsReachTheLocalCopyAndAnUnreachableServerKeepsIt()
        {
            var server = Server(out var folder);
            try
            {
                Game.Start();
                Assert.True(Until(() => Game.Find<MarketController>("MarketController").IsReadyToShowMarket));
                // The file is removed on the server side only; the local copy keeps it until the
                // next synchronisation.
                File.Delete(Path.Combine(folder, "logo.png"));

                Game.Restart();
                Assert.True(Until(() => Game.Find<MarketController>("MarketController").IsReadyToShowMarket));
                // After the restart, the sync must delete local files that the server no longer
                // serves.
                Assert.False(File.Exists(Path.Combine(Local(), "logo.png")));
            }
            finally
            {
                server.Stop();
            }

            // The server is stopped here, so this restart runs offline and the earlier local copy
            // must stay readable.
            Game.Restart();
            Assert.True(Until(() => Game.Find<MarketController>("MarketController").IsReadyToShowMarket));
            Assert.Equal("<html>market</html>", File.ReadAllText(Path.Combine(Local(), "android_index.html")));
        }

        /// <summary>A market server on this machine whose folder for the device language holds the page and a picture.</summary>
        private static MarketServer Server(out string folder)
        {
            // Resets the engine host and wipes any earlier server tree, so every test starts with
            // exactly the two files.
            EngineHost.Reset();
            var root = Path.Combine(Path.GetTempPath(), "bears-market");
            if (Directory.Exists(root)) Directory.Delete(root, true);
            // The server path is root/com.example.market/MarketV3/language; Local mirrors only its
            // MarketV3/language part.
            folder = Path.Combine(root, "com.example.market", "MarketV3", UrlBuilder.Language);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "android_index.html"), "<html>market</html>");
            File.WriteAllText(Path.Combine(folder, "logo.png"), "logo");
            var server = new MarketServer();
            server.Start(root);
            return server;
        }

        private static string Local()
        {
            return Path.Combine(Application.persistentDataPath, "MarketV3", UrlBuilder.Language);
        }

        /// <summary>Runs frames while the downloads go on in the background, for at most 10 s.</summary>
        private static bool Until(Func<bool> done)
        {
            // Each pass steps one frame and sleeps 5 ms so background downloads can progress. The
            // final call re-checks done, so a condition met right at the deadline still counts.
            for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < 10; Thread.Sleep(5)) EngineHost.Step();
            return done();
        }
    }
}
