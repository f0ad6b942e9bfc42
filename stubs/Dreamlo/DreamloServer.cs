// Stand-in for the dreamlo.com leaderboard server: an HTTP server on 127.0.0.1 answering add, delete, pipe and pipe-get; one board in memory, higher score first.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class DreamloServer
{
    class Entry
    {
        public string name;
        public int score;
        public int seconds;
        public string text;
        public DateTime date;
    }

    static readonly object gate = new object();
    static readonly List<Entry> board = new List<Entry>();
    static TcpListener listener;
    static Thread thread;

    // Starts with an empty board; answers the port listened on (useful when 0 is given).
    public static int Start(int port)
    {
        Stop();
        lock (gate)
            board.Clear();
        TcpListener started = new TcpListener(IPAddress.Loopback, port);
        started.Start();
        listener = started;
        thread = new Thread(() => Serve(started));
        thread.IsBackground = true;
        thread.Start();
        return ((IPEndPoint)started.LocalEndpoint).Port;
    }

    public static void Stop()
    {
        if (listener == null)
            return;
        listener.Stop();
        thread.Join();
        listener = null;
        thread = null;
    }

    static void Serve(TcpListener from)
    {
        while (true)
        {
            TcpClient client;
            try
            {
                // Serves one connection at a time on the loopback address and ignores the method
                // and any request body, while dreamlo.com is a public HTTP service.
                client = from.AcceptTcpClient();
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                return;
            }
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 5000;
                    Handle(client.GetStream());
                }
                catch (IOException)
                {
                }
            }
        }
    }

    static void Handle(NetworkStream stream)
    {
        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
        string requestLine = reader.ReadLine();
        if (requestLine == null)
            return;
        while (!string.IsNullOrEmpty(reader.ReadLine()))
        {
        }
        string[] parts = requestLine.Split(' ');
        string body = Answer(parts.Length > 1 ? parts[1] : "/");
        byte[] bytes = Encoding.UTF8.GetBytes(body ?? "Not found");
        string head = "HTTP/1.1 " + (body != null ? "200 OK" : "404 Not Found") + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(bytes, 0, bytes.Length);
        stream.Flush();
    }

    // /lb/{code}/add/{name}/{score}[/{seconds}/{text}], /lb/{code}/delete/{name}, /lb/{code}/pipe[/{n}], /lb/{code}/pipe-get/{name}; any code is the one board.
    static string Answer(string target)
    {
        int query = target.IndexOf('?');
        if (query >= 0)
            target = target.Substring(0, query);
        if (target.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            target = new Uri(target).AbsolutePath;
        string[] segments = target.Split('/').Skip(1).Select(WebUtility.UrlDecode).ToArray();
        // Every code reaches the same single board here, whereas dreamlo keeps a board per private
        // code and reads it through the matching public code.
        if (segments.Length < 3 || segments[0] != "lb")
            return null;
        string command = segments[2];
        string argument = segments.Length > 3 ? segments[3] : "";
        lock (gate)
        {
            if (command == "add" && argument != "")
            {
                int score, seconds = 0;
                if (segments.Length < 5 || !int.TryParse(segments[4], out score) || (segments.Length > 5 && segments[5] != "" && !int.TryParse(segments[5], out seconds)))
                    return null;
                Entry entry = board.Find(e => e.name == argument);
                if (entry == null)
                {
                    entry = new Entry();
                    entry.name = argument;
                    board.Add(entry);
                }
                else if (score <= entry.score)
                {
                    return "OK";
                }
                entry.score = score;
                entry.seconds = seconds;
                entry.text = segments.Length > 6 ? segments[6] : "";
                entry.date = DateTime.UtcNow;
                return "OK";
            }
            if (command == "delete" && argument != "")
            {
                board.RemoveAll(e => e.name == argument);
                return "OK";
            }
            List<Entry> ranked = board.OrderByDescending(e => e.score).ToList();
            if (command == "pipe")
            {
                int count = ranked.Count;
                if (argument != "" && !int.TryParse(argument, out count))
                    return null;
                return string.Concat(ranked.Take(count).Select((e, i) => Line(e, i)));
            }
            if (command == "pipe-get" && argument != "")
            {
                int index = ranked.FindIndex(e => e.name == argument);
                return index < 0 ? "" : Line(ranked[index], index);
            }
            // Commands other than add, delete, pipe and pipe-get, such as dreamlo's json and xml
            // formats or clear, get a 404 in this stub.
            return null;
        }
    }

    // name|score|seconds|text|date|index, index counted from 0 in the whole board.
    static string Line(Entry entry, int index)
    {
        return entry.name + "|" + entry.score + "|" + entry.seconds + "|" + entry.text + "|" + entry.date.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture) + "|" + index + "\n";
    }
}
