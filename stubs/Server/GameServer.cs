// Stand-in of the game's web server: time, game settings and the level bundle, served on loopback.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer
{
    // A setting: the environment variable LEVELS_VERSION, the version of the levels served,
    // default 1. A start that finds it above the saved one downloads the levels again.
    public static int LevelsVersion
    {
        get
        {
            int version;
            return int.TryParse(Environment.GetEnvironmentVariable("LEVELS_VERSION"), out version) ? version : 1;
        }
    }

    public const string DefaultAddress = "http://127.0.0.1:5080/";

    private readonly HttpListener listener = new HttpListener();
    private Thread thread;

    public string BaseAddress { get; private set; }

    public static string LevelsFolder
    {
        get { return Path.Combine(AppContext.BaseDirectory, "levels"); }
    }

    public static GameServer Start(string baseAddress)
    {
        GameServer server = new GameServer();
        server.BaseAddress = baseAddress.EndsWith("/") ? baseAddress : baseAddress + "/";
        server.listener.Prefixes.Add(server.BaseAddress);
        server.listener.Start();
        server.thread = new Thread(server.Loop);
        server.thread.IsBackground = true;
        server.thread.Start();
        return server;
    }

    public void Stop()
    {
        if (listener.IsListening)
        {
            listener.Stop();
        }
        listener.Close();
    }

    private void Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    private void Handle(HttpListenerContext context)
    {
        try
        {
            string path = context.Request.Url.AbsolutePath;
            string method = context.Request.HttpMethod;

            if (method == "GET" && path.EndsWith("/get_time.php"))
            {
                WriteText(context, 200, "OK" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            else if (method == "POST" && path.EndsWith("/query.php"))
            {
                HandleQuery(context);
            }
            else if (method == "GET" && IsBundlePath(path))
            {
                WriteBytes(context, 200, "application/octet-stream", BuildBundle());
            }
            else
            {
                WriteText(context, 404, "Not found");
            }
        }
        catch (Exception e)
        {
            try
            {
                WriteText(context, 500, "Error: " + e.Message);
            }
            catch (Exception)
            {
            }
        }
    }

    private static bool IsBundlePath(string path)
    {
        // .../bundles/<platform>/<bundle name>
        string[] parts = path.Trim('/').Split('/');
        int n = parts.Length;
        return n >= 3 && parts[n - 3] == "bundles" && parts[n - 2].Length > 0 && parts[n - 1].Length > 0;
    }

    private void HandleQuery(HttpListenerContext context)
    {
        string body;
        using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        NameValueCollection form = HttpUtility.ParseQueryString(body);

        if (form["query"] == "get_game_settings")
        {
            string json = "{\"numLevels\":" + LevelFiles().Count + ",\"levelsVersionControl\":" + LevelsVersion + "}";
            WriteText(context, 200, "OK_" + json);
        }
        else
        {
            WriteText(context, 400, "ERROR_unknown query");
        }
    }

    // The level files, named by their numbers, in number order.
    public static List<string> LevelFiles()
    {
        if (!Directory.Exists(LevelsFolder))
        {
            return new List<string>();
        }
        return Directory.GetFiles(LevelsFolder, "*.json")
            .Where(file => int.TryParse(Path.GetFileNameWithoutExtension(file), out _))
            .OrderBy(file => int.Parse(Path.GetFileNameWithoutExtension(file)))
            .ToList();
    }

    public static byte[] BuildBundle()
    {
        using (MemoryStream memory = new MemoryStream())
        {
            using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
            {
                foreach (string file in LevelFiles())
                {
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetFileName(file));
                    using (Stream stream = entry.Open())
                    {
                        byte[] bytes = File.ReadAllBytes(file);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            return memory.ToArray();
        }
    }

    private static void WriteText(HttpListenerContext context, int status, string text)
    {
        WriteBytes(context, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
    }

    private static void WriteBytes(HttpListenerContext context, int status, string contentType, byte[] bytes)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.OutputStream.Close();
    }
}
