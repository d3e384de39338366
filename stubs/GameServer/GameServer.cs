// Stands in for the game server that the game's Client posts JSON to (highscores, progress saving,
// usernames). It listens on 127.0.0.1, answers the routes the host maps onto it, and keeps what it
// is sent in memory: every answer comes from what was stored. It knows nothing of the game's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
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
        private readonly HttpListener _listener;
        private readonly Thread _loop;
        private readonly object _sync = new object();
        private readonly Dictionary<string, RouteKind> _routes = new Dictionary<string, RouteKind>();
        private readonly Dictionary<string, Dictionary<string, int>> _highscores =
            new Dictionary<string, Dictionary<string, int>>();
        private readonly Dictionary<string, byte[]> _progress = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, string> _usernames = new Dictionary<string, string>();
        private bool _disposed;

        private GameServer(HttpListener listener, int port)
        {
            _listener = listener;
            Port = port;
            BaseAddress = "http://127.0.0.1:" + port + "/";
            _loop = new Thread(Serve);
            _loop.IsBackground = true;
            _loop.Name = "game server";
            _loop.Start();
        }

        public int Port { get; private set; }

        public string BaseAddress { get; private set; }

        /// <summary>
        /// Listens on http://127.0.0.1:port/; port 0 picks a free port.
        /// </summary>
        public static GameServer Start(int port = 0)
        {
            var attempts = port == 0 ? 5 : 1;
            for (var attempt = 1; ; attempt++)
            {
                var chosen = port == 0 ? FindFreePort() : port;
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                try
                {
                    listener.Start();
                    return new GameServer(listener, chosen);
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (attempt >= attempts)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Answers requests to the path (as joined by the Client: processor + route) as the given
        /// route. A leading '/' is optional.
        /// </summary>
        public void Map(string path, RouteKind kind)
        {
            lock (_sync)
            {
                _routes[NormalizePath(path)] = kind;
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;
            }

            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }

            if (Thread.CurrentThread != _loop)
            {
                _loop.Join(TimeSpan.FromSeconds(5));
            }
        }

        private static int FindFreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static string NormalizePath(string path)
        {
            return (path ?? string.Empty).TrimStart('/');
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    return;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception exception)
                {
                    Console.WriteLine("[game server] " + context.Request.HttpMethod + " "
                        + context.Request.Url.AbsolutePath + " not answered: " + exception.Message);
                    try
                    {
                        context.Response.Abort();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var rawPath = request.Url.AbsolutePath;
            var path = NormalizePath(Uri.UnescapeDataString(rawPath));

            int status;
            string answer = null;
            RouteKind kind;
            bool mapped;
            lock (_sync)
            {
                mapped = _routes.TryGetValue(path, out kind);
            }

            if (!mapped)
            {
                status = 404;
            }
            else if (request.HttpMethod != "POST")
            {
                status = 405;
            }
            else
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                answer = Answer(kind, body);
                status = answer == null ? 400 : 200;
            }

            var response = context.Response;
            response.StatusCode = status;
            if (status == 405)
            {
                response.AddHeader("Allow", "POST");
            }

            var bytes = answer == null ? new byte[0] : Encoding.UTF8.GetBytes(answer);
            if (answer != null)
            {
                response.ContentType = "application/json; charset=utf-8";
            }

            Console.WriteLine("[game server] " + request.HttpMethod + " " + rawPath + " -> " + status);
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }

        /// <summary>
        /// The JSON answer to a request body, or null when the body does not parse as the route's
        /// request.
        /// </summary>
        private string Answer(RouteKind kind, string body)
        {
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(body);
            }
            catch (JsonException)
            {
                return null;
            }

            using (document)
            {
                var root = document.RootElement;
                if (root.ValueKind != JsonValueKind.Object)
                {
                    return null;
                }

                string id;
                if (!TryGetString(root, "Id", true, out id))
                {
                    return null;
                }

                switch (kind)
                {
                    case RouteKind.SetHighscore:
                        return AnswerSetHighscore(root, id);
                    case RouteKind.GetHighscores:
                        return AnswerGetHighscores(root, id);
                    case RouteKind.SetGameProgress:
                        return AnswerSetGameProgress(root, id);
                    case RouteKind.GetGameProgress:
                        return AnswerGetGameProgress(id);
                    case RouteKind.SetUsername:
                        return AnswerSetUsername(root, id);
                    default:
                        return null;
                }
            }
        }

        private string AnswerSetHighscore(JsonElement root, string id)
        {
            string worldName;
            int highscore;
            if (!TryGetString(root, "WorldName", true, out worldName) || !TryGetInt(root, "Highscore", out highscore))
            {
                return null;
            }

            var stored = KeepHighscore(id, worldName, highscore);
            return Write(writer =>
            {
                writer.WriteString("WorldName", worldName);
                writer.WriteNumber("SetValue", stored);
            });
        }

        private string AnswerGetHighscores(JsonElement root, string id)
        {
            string worldName;
            int highscore;
            if (!TryGetString(root, "WorldName", true, out worldName) || !TryGetInt(root, "Highscore", out highscore))
            {
                return null;
            }

            var askedIds = new List<string>();
            askedIds.Add(id);
            JsonElement friends;
            if (root.TryGetProperty("FriendsIds", out friends) && friends.ValueKind != JsonValueKind.Null)
            {
                if (friends.ValueKind != JsonValueKind.Array)
                {
                    return null;
                }

                foreach (var friend in friends.EnumerateArray())
                {
                    if (friend.ValueKind != JsonValueKind.String)
                    {
                        return null;
                    }

                    if (!askedIds.Contains(friend.GetString()))
                    {
                        askedIds.Add(friend.GetString());
                    }
                }
            }

            // The asking player sends their own highscore along; it is kept like a set.
            KeepHighscore(id, worldName, highscore);

            var found = new List<KeyValuePair<string, int>>();
            lock (_sync)
            {
                Dictionary<string, int> world;
                if (_highscores.TryGetValue(worldName, out world))
                {
                    foreach (var askedId in askedIds)
                    {
                        int score;
                        if (world.TryGetValue(askedId, out score))
                        {
                            found.Add(new KeyValuePair<string, int>(askedId, score));
                        }
                    }
                }
            }

            return Write(writer =>
            {
                writer.WriteString("Id", id);
                writer.WriteString("WorldName", worldName);
                writer.WriteStartArray("Highscores");
                foreach (var entry in found)
                {
                    writer.WriteStartObject();
                    writer.WriteString("Id", entry.Key);
                    writer.WriteNumber("Highscore", entry.Value);
                    writer.WriteEndObject();
                }

                writer.WriteEndArray();
            });
        }

        private string AnswerSetGameProgress(JsonElement root, string id)
        {
            byte[] progress;
            if (!TryGetBytes(root, "GameProgress", out progress) || progress == null)
            {
                return null;
            }

            lock (_sync)
            {
                _progress[id] = progress;
            }

            return Write(writer =>
            {
                writer.WriteString("Id", id);
                writer.WriteBoolean("IsSaved", true);
            });
        }

        private string AnswerGetGameProgress(string id)
        {
            byte[] progress;
            lock (_sync)
            {
                _progress.TryGetValue(id, out progress);
            }

            return Write(writer =>
            {
                writer.WriteString("Id", id);
                if (progress == null)
                {
                    writer.WriteNull("GameProgress");
                }
                else
                {
                    writer.WriteStartArray("GameProgress");
                    foreach (var value in progress)
                    {
                        writer.WriteNumberValue(value);
                    }

                    writer.WriteEndArray();
                }
            });
        }

        private string AnswerSetUsername(JsonElement root, string id)
        {
            string username;
            if (!TryGetString(root, "Username", false, out username))
            {
                return null;
            }

            lock (_sync)
            {
                _usernames[id] = username;
            }

            return Write(writer =>
            {
                writer.WriteString("Id", id);
                writer.WriteString("Username", username);
            });
        }

        /// <summary>
        /// Keeps the larger of the stored and the sent highscore and returns what is stored.
        /// </summary>
        private int KeepHighscore(string id, string worldName, int highscore)
        {
            lock (_sync)
            {
                Dictionary<string, int> world;
                if (!_highscores.TryGetValue(worldName, out world))
                {
                    world = new Dictionary<string, int>();
                    _highscores[worldName] = world;
                }

                int stored;
                if (!world.TryGetValue(id, out stored) || highscore > stored)
                {
                    stored = highscore;
                    world[id] = stored;
                }

                return stored;
            }
        }

        private static string Write(Action<Utf8JsonWriter> writeProperties)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                {
                    writer.WriteStartObject();
                    writeProperties(writer);
                    writer.WriteEndObject();
                }

                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Reads a string property. A required one must be present and not null; an optional one
        /// may be missing or null (read as null), but must be a string otherwise.
        /// </summary>
        private static bool TryGetString(JsonElement root, string name, bool required, out string value)
        {
            value = null;
            JsonElement element;
            if (!root.TryGetProperty(name, out element) || element.ValueKind == JsonValueKind.Null)
            {
                return !required;
            }

            if (element.ValueKind != JsonValueKind.String)
            {
                return false;
            }

            value = element.GetString();
            return true;
        }

        private static bool TryGetInt(JsonElement root, string name, out int value)
        {
            value = 0;
            JsonElement element;
            return root.TryGetProperty(name, out element)
                && element.ValueKind == JsonValueKind.Number
                && element.TryGetInt32(out value);
        }

        /// <summary>
        /// Reads bytes sent as a JSON array of numbers (as LitJson writes a byte array) or as a
        /// base64 string; a missing or null property reads as null.
        /// </summary>
        private static bool TryGetBytes(JsonElement root, string name, out byte[] value)
        {
            value = null;
            JsonElement element;
            if (!root.TryGetProperty(name, out element) || element.ValueKind == JsonValueKind.Null)
            {
                return true;
            }

            if (element.ValueKind == JsonValueKind.String)
            {
                try
                {
                    value = Convert.FromBase64String(element.GetString());
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }

            if (element.ValueKind != JsonValueKind.Array)
            {
                return false;
            }

            var bytes = new List<byte>();
            foreach (var item in element.EnumerateArray())
            {
                byte b;
                if (item.ValueKind != JsonValueKind.Number || !item.TryGetByte(out b))
                {
                    return false;
                }

                bytes.Add(b);
            }

            value = bytes.ToArray();
            return true;
        }
    }
}
