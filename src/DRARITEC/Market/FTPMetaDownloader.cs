/*
 * Fetches an FTP folder's file list with modification times without blocking Unity's main thread.
 * The coroutine runs ListFolder on a worker task and polls it each frame. ListFolder talks FTP
 * over raw sockets: it logs in, opens a passive data connection and sends MLSD. Command and Reply
 * check every control reply and throw on an unexpected code. AddFile turns each MLSD line into a
 * name and a unix time, and an exception anywhere in the exchange faults the task and reaches done
 * as (false, null).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

namespace DRARITEC.Market
{
    /// <summary>
    /// Lists an FTP folder (MLSD) and answers its file names with their last-modified unix times.
    /// </summary>
    public static class FTPMetaDownloader
    {
        /// <summary>
        /// done is called once, on the main thread after the task ends, with (true, names to unix
        /// times) or (false, null); a malformed folderUrl also ends as false, since the Uri is
        /// built inside the task.
        /// </summary>
        public static IEnumerator DownloadFtpFolderMetaInCoroutine(string folderUrl, string user, string password, Action<bool, Dictionary<string, int>> done)
        {
            // The network work runs off the main thread; the coroutine checks on it once a frame.
            Task<Dictionary<string, int>> listing = Task.Run(() => ListFolder(new Uri(folderUrl), user, password));
            while (!listing.IsCompleted)
            {
                yield return null;
            }

            if (listing.IsFaulted)
            {
                // GetBaseException unwraps the task's AggregateException to the IOException,
                // socket error or parse error thrown inside ListFolder.
                Debug.LogError("[Market] FTP listing of " + folderUrl + " failed: " + listing.Exception.GetBaseException().Message);
                done(false, null);
            }
            else
            {
                done(true, listing.Result);
            }
        }

        private static Dictionary<string, int> ListFolder(Uri folder, string user, string password)
        {
            Dictionary<string, int> files = new Dictionary<string, int>();
            using (TcpClient control = new TcpClient(folder.Host, folder.Port))
            {
                StreamReader reader = new StreamReader(control.GetStream(), Encoding.UTF8);
                StreamWriter writer = new StreamWriter(control.GetStream(), new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };

                // The server speaks first with its greeting, which has to be consumed before USER
                // is sent.
                Reply(reader, "220");
                Command(reader, writer, "USER " + user, "331");
                Command(reader, writer, "PASS " + password, "230");
                // "227 Entering Passive Mode (h1,h2,h3,h4,p1,p2)": the data connection's address and port.
                string[] passive = Regex.Match(Command(reader, writer, "PASV", "227"), @"(\d+),(\d+),(\d+),(\d+),(\d+),(\d+)").Groups
                    .Cast<Group>().Skip(1).Select(g => g.Value).ToArray();

                using (TcpClient data = new TcpClient(string.Join(".", passive, 0, 4), int.Parse(passive[4]) * 256 + int.Parse(passive[5])))
                {
                    // The path is unescaped so that %20 in the URL reaches the server as a space;
                    // 150 only means the transfer has started.
                    Command(reader, writer, "MLSD " + Uri.UnescapeDataString(folder.AbsolutePath), "150");
                    StreamReader entries = new StreamReader(data.GetStream(), Encoding.UTF8);
                    string entry;
                    // The server closes the data connection after the last entry, and that ends
                    // this loop with a null line.
                    while ((entry = entries.ReadLine()) != null)
                    {
                        AddFile(files, entry);
                    }
                }

                // The 226 completion reply is read on the control connection only after the data
                // stream has been drained.
                Reply(reader, "226");
            }

            return files;
        }

        /// <summary>
        /// Directories and other non-file entries are skipped; a repeated name keeps the time of
        /// its last line.
        /// </summary>
        private static void AddFile(Dictionary<string, int> files, string entry)
        {
            // "type=file;modify=YYYYMMDDHHMMSS; name": facts separated by ';', then one space and the name.
            int nameStart = entry.IndexOf(' ');
            // A line without a space carries no name and is ignored.
            if (nameStart < 0)
            {
                return;
            }

            Dictionary<string, string> facts = entry.Substring(0, nameStart).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.Split('=')).ToDictionary(f => f[0], f => f[1]);
            if (facts["type"] == "file")
            {
                // Only the first 14 digits are parsed, which drops any fractional seconds; the
                // time is read as UTC.
                DateTime modified = DateTime.ParseExact(facts["modify"].Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                // Everything after the first space is the name, so names containing spaces stay
                // whole.
                files[entry.Substring(nameStart + 1)] = modified.ToUnixTimestamp();
            }
        }

        /// <summary>
        /// Sends one line and returns the final reply line, such as the 227 text that ListFolder
        /// parses for the data address.
        /// </summary>
        private static string Command(StreamReader reader, StreamWriter writer, string command, string expectedCode)
        {
            writer.WriteLine(command);
            return Reply(reader, expectedCode);
        }

        private static string Reply(StreamReader reader, string expectedCode)
        {
            string reply = reader.ReadLine();
            // A multi-line reply ("123-...") ends with the line that has a space after the code.
            while (reply != null && reply.Length > 3 && reply[3] == '-')
            {
                reply = reader.ReadLine();
            }

            // A null line means the server closed the connection; any other code than the expected
            // one throws, which faults the listing task.
            if (reply == null || !reply.StartsWith(expectedCode))
            {
                throw new IOException("FTP: expected " + expectedCode + ", got " + (reply ?? "no answer"));
            }

            return reply;
        }
    }
}
