// Stands in for the game server that the game's Client posts JSON to (highscores, progress saving,
// usernames). It listens on 127.0.0.1, answers the routes the host maps onto it, and keeps what it
// is sent in memory: every answer comes from what was stored. It knows nothing of the game's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServerStandIn
{
    public enum RouteKind
    {
        GetHighscores,
        SetHighscore,
        GetGameProgress,
        SetGameProgress,
        SetUsername
    }

    public sealed class GameServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, RouteKind> _routes = new Dictionary<string, RouteKind>();
        private readonly Dictionary<string, int> _highscores = new Dictionary<string, int>();
        private readonly Dictionary<string, byte[]> _progress = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, string> _usernames = new Dictionary<string, string>();

        private GameServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            BaseAddress = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string BaseAddress { get; private set; }

        /// <summary>Listens on 127.0.0.1 at a free port.</summary>
        public static GameServer Start()
        {
            return new GameServer();
        }

        /// <summary>Answers requests to the path (processor + route, as the Client joins them) as the route.</summary>
        public void Map(string path, RouteKind kind)
        {
            _routes["/" + path.TrimStart('/')] = kind;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var request = context.Request;
                RouteKind kind;
                string answer = null;
                var status = !_routes.TryGetValue(request.Url.AbsolutePath, out kind) ? 404 : request.HttpMethod != "POST" ? 405 : 200;
                if (status == 200)
                {
                    try
                    {
                        lock (_routes)
                        {
                            answer = Answer(kind, JsonNode.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()).AsObject()).ToJsonString();
                        }
                    }
                    catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is NullReferenceException || e is FormatException)
                    {
                        status = 400;
                    }
                }
                Console.WriteLine("[game server] " + request.HttpMethod + " " + request.Url.AbsolutePath + " -> " + status);
                var bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private JsonObject Answer(RouteKind kind, JsonObject request)
        {
            var id = (string)request["Id"] ?? throw new FormatException("no Id");
            switch (kind)
            {
                case RouteKind.SetHighscore:
                case RouteKind.GetHighscores:
                    var world = (string)request["WorldName"];
                    int stored;
                    _highscores.TryGetValue(world + "/" + id, out stored);
                    _highscores[world + "/" + id] = Math.Max(stored, (int)request["Highscore"]);
                    if (kind == RouteKind.SetHighscore)
                    {
                        return new JsonObject { ["WorldName"] = world, ["SetValue"] = _highscores[world + "/" + id] };
                    }
                    var asked = new[] { id }.Concat((request["FriendsIds"]?.AsArray() ?? new JsonArray()).Select(f => (string)f)).Distinct();
                    var scores = new JsonArray(asked.Where(a => _highscores.ContainsKey(world + "/" + a))
                        .Select(a => (JsonNode)new JsonObject { ["Id"] = a, ["Highscore"] = _highscores[world + "/" + a] }).ToArray());
                    return new JsonObject { ["Id"] = id, ["WorldName"] = world, ["Highscores"] = scores };
                case RouteKind.SetGameProgress:
                    var progress = request["GameProgress"];
                    _progress[id] = progress is JsonArray bytes ? bytes.Select(b => (byte)(int)b).ToArray() : Convert.FromBase64String((string)progress);
                    return new JsonObject { ["Id"] = id, ["IsSaved"] = true };
                case RouteKind.GetGameProgress:
                    byte[] saved;
                    return new JsonObject
                    {
                        ["Id"] = id,
                        ["GameProgress"] = _progress.TryGetValue(id, out saved) ? new JsonArray(saved.Select(b => (JsonNode)(int)b).ToArray()) : null
                    };
                default:
                    _usernames[id] = (string)request["Username"];
                    return new JsonObject { ["Id"] = id, ["Username"] = _usernames[id] };
            }
        }
    }
}
