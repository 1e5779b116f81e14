// Plain stand-in for the cross-promotion server (appmanager.example): a static file server on
// 127.0.0.1. It serves files under a folder by the request path; requests may come to it as an
// HTTP proxy (absolute URI in the request line), in which case the URI's path is used.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class PromoServer
{
    private TcpListener listener;
    private string root;
    private Thread thread;
    private volatile bool running;

    public int Port { get; private set; }

    // Starts serving folder on 127.0.0.1:port (port 0 picks a free one; see Port).
    public void Start(string folder, int port)
    {
        root = Path.GetFullPath(folder);
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        running = true;
        thread = new Thread(AcceptLoop) { IsBackground = true, Name = "PromoServer" };
        thread.Start();
    }

    public void Stop()
    {
        running = false;
        try { listener.Stop(); } catch (Exception) { }
        if (thread != null) thread.Join(2000);
    }

    private void AcceptLoop()
    {
        while (running)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception) { break; }
            ThreadPool.QueueUserWorkItem(_ => Handle(client));
        }
    }

    private void Handle(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = 5000;
                string head = ReadHead(stream);
                string firstLine = head.Split('\n')[0].Trim();
                string[] parts = firstLine.Split(' ');
                if (parts.Length < 2)
                {
                    Respond(stream, 400, "Bad Request", "text/plain", Encoding.ASCII.GetBytes("bad request\n"));
                    return;
                }
                string method = parts[0].ToUpperInvariant();
                if (method != "GET")
                {
                    Respond(stream, 405, "Method Not Allowed", "text/plain", Encoding.ASCII.GetBytes("method not allowed\n"));
                    return;
                }
                string file = MapPath(parts[1]);
                if (file == null || !File.Exists(file))
                {
                    Respond(stream, 404, "Not Found", "text/plain", Encoding.ASCII.GetBytes("not found\n"));
                    return;
                }
                Respond(stream, 200, "OK", ContentType(file), File.ReadAllBytes(file));
            }
            catch (Exception) { }
        }
    }

    // Reads up to the blank line that ends the request head.
    private static string ReadHead(NetworkStream stream)
    {
        StringBuilder sb = new StringBuilder();
        int b;
        while (sb.Length < 16384 && (b = stream.ReadByte()) >= 0)
        {
            sb.Append((char)b);
            if (sb.Length >= 4 && sb[sb.Length - 1] == '\n' &&
                (sb.ToString(sb.Length - 2, 2) == "\n\n" || (sb.Length >= 4 && sb.ToString(sb.Length - 4, 4) == "\r\n\r\n")))
                break;
        }
        return sb.ToString();
    }

    // Turns the request target (absolute URI or path) into a file under root, or null.
    private string MapPath(string target)
    {
        string path = target;
        if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
            target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
            Uri uri;
            if (!Uri.TryCreate(target, UriKind.Absolute, out uri)) return null;
            path = uri.AbsolutePath;
        }
        int q = path.IndexOfAny(new[] { '?', '#' });
        if (q >= 0) path = path.Substring(0, q);
        path = Uri.UnescapeDataString(path).TrimStart('/');
        string full = Path.GetFullPath(Path.Combine(root, path));
        if (!full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal)) return null;
        return full;
    }

    private static string ContentType(string file)
    {
        switch (Path.GetExtension(file).ToLowerInvariant())
        {
            case ".txt": return "text/plain; charset=utf-8";
            case ".png": return "image/png";
            case ".jpg":
            case ".jpeg": return "image/jpeg";
            default: return "application/octet-stream";
        }
    }

    private static void Respond(NetworkStream stream, int code, string reason, string type, byte[] body)
    {
        string head = "HTTP/1.1 " + code + " " + reason + "\r\n" +
                      "Content-Type: " + type + "\r\n" +
                      "Content-Length: " + body.Length + "\r\n" +
                      "Connection: close\r\n\r\n";
        byte[] h = Encoding.ASCII.GetBytes(head);
        stream.Write(h, 0, h.Length);
        stream.Write(body, 0, body.Length);
        stream.Flush();
    }

    // Usage: PromoServer FOLDER PORT
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: PromoServer FOLDER PORT");
            return 2;
        }
        PromoServer server = new PromoServer();
        server.Start(args[0], int.Parse(args[1]));
        Console.WriteLine("PromoServer: serving " + Path.GetFullPath(args[0]) + " on http://127.0.0.1:" + server.Port + "/");
        ManualResetEvent quit = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
        quit.WaitOne();
        server.Stop();
        return 0;
    }
}
