// Stand-in for the developer's log server that DRARITEC.NetLog.NetLogger sends the game's log to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

/// <summary>
/// A TCP server on 127.0.0.1 speaking NetLogger's protocol: length-prefixed strings (BinaryWriter.Write(string)).
/// A client sends "hello" and six device strings, the server answers Answer, then every further string is a log line.
/// </summary>
public class LogServer
{
    private readonly List<string> _handshake = new List<string>();
    private readonly List<string> _lines = new List<string>();
    private TcpListener _listener;

    /// <summary>What the server answers a handshake with; NetLogger needs "ready".</summary>
    public string Answer = "ready";

    public int Port { get; private set; }

    /// <summary>The last handshake received: "hello", bundle id, version, device name, model, type, OS.</summary>
    public string[] Handshake
    {
        get { lock (_handshake) return _handshake.ToArray(); }
    }

    /// <summary>The log lines received after handshakes, in order.</summary>
    public string[] Lines
    {
        get { lock (_lines) return _lines.ToArray(); }
    }

    public void Start(int port = 0)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Serve(client));
            }
        });
    }

    public void Stop()
    {
        _listener.Stop();
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            BinaryReader reader = new BinaryReader(client.GetStream());
            BinaryWriter writer = new BinaryWriter(client.GetStream());
            try
            {
                string[] hello = new string[7];
                for (int i = 0; i < hello.Length; i++)
                {
                    hello[i] = reader.ReadString();
                }
                lock (_handshake)
                {
                    _handshake.Clear();
                    _handshake.AddRange(hello);
                }
                Console.WriteLine("[LogServer] " + string.Join(" | ", hello));
                writer.Write(hello[0] == "hello" ? Answer : "wrong handshake");
                writer.Flush();

                while (true)
                {
                    string line = reader.ReadString();
                    lock (_lines)
                    {
                        _lines.Add(line);
                    }
                    Console.WriteLine("[LogServer] " + line);
                }
            }
            catch (IOException)
            {
                // the client went away
            }
        }
    }
}
