// Stand-in for the game's remote log page (the page BpLog sends to): a small HTTP server on
// 127.0.0.1. It answers the page's path when bp_funct is zp_post, keeps each entry (version, user
// id, message) in order, prints it and appends it to a file; anything else gets 404. The game
// reaches it through the standard HTTP proxy setting, so requests may name the page's own host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LogPage
{
    public sealed class LogEntry
    {
        public string Version { get; internal set; }
        public string UserId { get; internal set; }
        public string Message { get; internal set; }
    }

    public sealed class LogPageServer : IDisposable
    {
        public const string PagePath = "/wp-content/themes/twentyeleven/functions.php";

        private readonly TcpListener _listener;
        private readonly string _file;
        private readonly TextWriter _output;
        private readonly List<LogEntry> _entries = new List<LogEntry>();

        /// <summary> Listens on 127.0.0.1 at the port (0: any free one). </summary>
        public LogPageServer(int port, string file, TextWriter output)
        {
            _file = file;
            _output = output;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary> The entries kept so far, in the order they arrived. </summary>
        public List<LogEntry> Entries
        {
            get
            {
                lock (_entries)
                {
                    return new List<LogEntry>(_entries);
                }
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    new Thread(() => Answer(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // The listener was stopped, perhaps before this thread first waited on it.
            }
        }

        private void Answer(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                bool kept = request.Length == 3 && request[0] == "GET" && Keep(request[1]);
                string body = kept ? "logged" : "not found";
                string response = "HTTP/1.1 " + (kept ? "200 OK" : "404 Not Found") + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body;
                byte[] bytes = Encoding.ASCII.GetBytes(response);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary> Keeps the entry a request for the page carries; false for any other request. </summary>
        private bool Keep(string target)
        {
            Uri uri = new Uri(new Uri("http://127.0.0.1/"), target);
            if (uri.AbsolutePath != PagePath)
            {
                return false;
            }
            var query = new Dictionary<string, string>();
            foreach (string pair in uri.Query.TrimStart('?').Split('&'))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                query[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
            }
            string function;
            if (!query.TryGetValue("bp_funct", out function) || function != "zp_post")
            {
                return false;
            }
            var entry = new LogEntry();
            string value;
            entry.Version = query.TryGetValue("zp_version", out value) ? value : "";
            entry.UserId = query.TryGetValue("zp_userid", out value) ? value : "";
            entry.Message = query.TryGetValue("zp_debug", out value) ? value : "";
            lock (_entries)
            {
                _entries.Add(entry);
                string line = entry.Version + "\t" + entry.UserId + "\t" + entry.Message;
                _output.WriteLine("entry: " + line);
                _output.Flush();
                File.AppendAllText(_file, line + "\n");
            }
            return true;
        }
    }
}
