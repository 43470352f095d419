// Stand-in for the market's file server: FTP listing (MLSD) with modification times, HTTP files with Last-Modified.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Serves one folder tree on 127.0.0.1: over FTP (USER, PASS, PASV, MLSD) and over HTTP (GET).
/// A URL path maps to the same path under the root folder.
/// </summary>
public class MarketServer
{
    private string _root;
    private TcpListener _ftp;
    private TcpListener _http;

    public void Start(string rootFolder, int ftpPort = 21, int httpPort = 80)
    {
        _root = rootFolder;
        _ftp = Listen(ftpPort, ServeFtp);
        _http = Listen(httpPort, ServeHttp);
    }

    public void Stop()
    {
        _ftp.Stop();
        _http.Stop();
    }

    private static TcpListener Listen(int port, Action<TcpClient> serve)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() =>
                {
                    using (client)
                    {
                        serve(client);
                    }
                });
            }
        });
        return listener;
    }

    private string LocalPath(string urlPath)
    {
        return Path.Combine(_root, Uri.UnescapeDataString(urlPath).TrimStart('/'));
    }

    private void ServeFtp(TcpClient client)
    {
        StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
        StreamWriter writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
        TcpListener passive = null;
        writer.WriteLine("220 Market server ready");
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            int space = line.IndexOf(' ');
            string command = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
            string argument = space < 0 ? "" : line.Substring(space + 1);
            if (command == "USER")
            {
                writer.WriteLine("331 Password required");
            }
            else if (command == "PASS")
            {
                writer.WriteLine("230 Logged in");
            }
            else if (command == "PASV")
            {
                passive = new TcpListener(IPAddress.Loopback, 0);
                passive.Start();
                int port = ((IPEndPoint)passive.LocalEndpoint).Port;
                writer.WriteLine("227 Entering Passive Mode (127,0,0,1,{0},{1})", port / 256, port % 256);
            }
            else if (command == "MLSD" && passive != null && Directory.Exists(LocalPath(argument)))
            {
                writer.WriteLine("150 Listing");
                using (TcpClient data = passive.AcceptTcpClient())
                using (StreamWriter listing = new StreamWriter(data.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n" })
                {
                    foreach (string entry in Directory.GetFileSystemEntries(LocalPath(argument)))
                    {
                        string type = Directory.Exists(entry) ? "dir" : "file";
                        string modified = File.GetLastWriteTimeUtc(entry).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                        listing.WriteLine("type={0};modify={1}; {2}", type, modified, Path.GetFileName(entry));
                    }
                }
                passive.Stop();
                passive = null;
                writer.WriteLine("226 Listing sent");
            }
            else if (command == "MLSD")
            {
                writer.WriteLine("550 No such folder, or no PASV first");
            }
            else
            {
                writer.WriteLine("502 Command not implemented");
            }
        }
        if (passive != null)
        {
            passive.Stop();
        }
    }

    private void ServeHttp(TcpClient client)
    {
        StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII);
        string[] request = (reader.ReadLine() ?? "").Split(' ');
        while (!string.IsNullOrEmpty(reader.ReadLine()))
        {
            // headers are not needed
        }

        string path = request.Length > 1 ? LocalPath(request[1].Split('?')[0]) : "";
        byte[] body = new byte[0];
        string head;
        if (request[0] == "GET" && File.Exists(path))
        {
            body = File.ReadAllBytes(path);
            head = "HTTP/1.1 200 OK\r\nLast-Modified: " + File.GetLastWriteTimeUtc(path).ToString("r", CultureInfo.InvariantCulture) + "\r\n";
        }
        else
        {
            head = "HTTP/1.1 404 Not Found\r\n";
        }
        head += "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";

        Stream stream = client.GetStream();
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(body, 0, body.Length);
    }
}
