// Stand-in for the game's servers and CDN: a small HTTP server on 127.0.0.1. GET serves the files of its
// data folder (a missing bundle is a blank 200, any other missing file 404). POST /api takes
// {"action": name, "params": {...}} and answers with replies/<action>.json (':' becomes '_'), else
// {"ok":1}; a reply without "time" gets the time of the run's clock, which a reply's own "time" sets and
// Seconds (the seconds played so far) moves on. The body of each POST is kept, in order.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Server
{
    public class GameServer
    {
        readonly HttpListener listener = new HttpListener();
        Task loop;
        long clock = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public Func<double> Seconds;

        public readonly ConcurrentQueue<string> Posts = new ConcurrentQueue<string>();

        public string DataFolder { get; private set; }
        public int Port { get; private set; }

        // The bodies of the requests received, in order.

        public GameServer(string dataFolder, int port)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Port = port;
            Stopwatch watch = Stopwatch.StartNew();
            Seconds = () => watch.Elapsed.TotalSeconds;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            loop = Task.Run(Serve);
        }

        public void Stop()
        {
            listener.Close();
            try
            {
                loop.Wait(2000);
            }
            catch (AggregateException)
            {
            }
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("server stand-in: " + e.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            if (context.Request.HttpMethod == "POST")
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                Posts.Enqueue(body);
                Send(context, 200, Encoding.UTF8.GetBytes(Reply(body)));
                return;
            }
            string file = Path.Combine(DataFolder, path);
            if (File.Exists(file))
            {
                Send(context, 200, File.ReadAllBytes(file));
            }
            else if (path.StartsWith("bundles/", StringComparison.Ordinal) || path.EndsWith(".assetbundle", StringComparison.Ordinal))
            {
                Send(context, 200, new byte[0]);
            }
            else
            {
                Send(context, 404, Encoding.UTF8.GetBytes("not found: " + path));
            }
        }

        string Reply(string body)
        {
            Console.WriteLine("server stand-in: " + body);
            string action = string.Empty;
            using (JsonDocument request = JsonDocument.Parse(body))
            {
                JsonElement element;
                if (request.RootElement.TryGetProperty("action", out element))
                {
                    action = element.GetString();
                }
            }
            string file = Path.Combine(DataFolder, "replies", action.Replace(':', '_') + ".json");
            JsonObject reply = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject { ["ok"] = 1 };
            if (reply.ContainsKey("time"))
            {
                clock = (long)reply["time"] - (long)Seconds();
            }
            else
            {
                reply["time"] = clock + (long)Seconds();
            }
            return reply.ToJsonString();
        }

        static void Send(HttpListenerContext context, int status, byte[] data)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
