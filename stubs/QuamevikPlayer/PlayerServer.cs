// Stand-in for the Quamevik media player device: serves, on 127.0.0.1, the parts of the device's
// HTTP API that the WelraLia plug-in reads, from library.json and the blank placeholder PNGs
// beside it. Playback is simulated: Play, Pause, Resume and Stop are called in-process.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace QuamevikPlayer
{
    public class PlayerServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly JsonObject library;
        readonly string folder = AppContext.BaseDirectory;
        readonly string baseUrl;
        readonly object sync = new object();
        JsonObject playing;
        double position;
        DateTime since;
        bool paused;

        public PlayerServer(int port)
        {
            library = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "library.json"))).AsObject();
            baseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Play(int id, double positionMs = 0)
        {
            lock (sync) { playing = Record(id); position = positionMs; since = DateTime.UtcNow; paused = false; }
        }

        public void Pause()
        {
            lock (sync) { position = Position(); paused = true; }
        }

        public void Resume()
        {
            lock (sync) { position = Position(); since = DateTime.UtcNow; paused = false; }
        }

        public void Stop()
        {
            lock (sync) { playing = null; }
        }

        public void Dispose()
        {
            listener.Close();
        }

        JsonObject Record(int id)
        {
            return library["records"].AsArray().Select(r => r.AsObject())
                .FirstOrDefault(r => (int)r["detail"]["id"] == id);
        }

        double Position()
        {
            double duration = (double)playing["video"]["duration"];
            return paused ? position : Math.Min(duration, position + (DateTime.UtcNow - since).TotalMilliseconds);
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception) { context.Response.StatusCode = 500; }
                context.Response.Close();
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string idText = context.Request.QueryString["id"];
            JsonObject record = int.TryParse(idText, out int id) ? Record(id) : null;
            JsonNode answer = null;
            string image = null;
            switch (path)
            {
                case "/QuamevikControlCenter/getModel":
                    answer = library["model"].DeepClone();
                    answer["ip"] = "127.0.0.1";
                    break;
                case "/QuamevikVideoPlay/getPlayStatus":
                    answer = PlayStatus();
                    break;
                case "/Poster/v2/searchAggregation":
                    answer = Search(context.Request.QueryString["q"] ?? "", context.Request.QueryString["type"]);
                    break;
                case "/QuamevikPoster/getDetail":
                    answer = record?["detail"].DeepClone();
                    if (answer != null)
                        answer["aggregation"]["logo"] = baseUrl + (string)answer["aggregation"]["logo"];
                    break;
                case "/Poster/v2/getVideoInfo":
                    answer = record?["file"].DeepClone();
                    if (answer != null)
                        answer["mediaJson"] = answer["mediaJson"].ToJsonString();
                    break;
                case "/QuamevikPoster/getFile/getPoster": image = "poster.png"; break;
                case "/QuamevikPoster/getFile/getBackdrop": image = "backdrop.png"; break;
                case "/QuamevikPoster/getFile/getLogo": image = "logo.png"; break;
            }
            byte[] body;
            if (image != null && record != null)
            {
                context.Response.ContentType = "image/png";
                body = File.ReadAllBytes(Path.Combine(folder, image));
            }
            else if (answer != null)
            {
                context.Response.ContentType = "application/json";
                body = Encoding.UTF8.GetBytes(answer.ToJsonString());
            }
            else
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        JsonNode PlayStatus()
        {
            lock (sync)
            {
                if (playing == null)
                    return new JsonObject { ["status"] = 204 };
                JsonNode video = playing["video"].DeepClone();
                video["status"] = paused ? 0 : 1;
                video["title"] = (string)playing["detail"]["name"];
                video["currentPosition"] = Math.Floor(Position());
                return new JsonObject { ["status"] = 200, ["video"] = video };
            }
        }

        JsonNode Search(string q, string type)
        {
            var movies = new JsonArray();
            foreach (JsonNode record in library["records"].AsArray())
            {
                JsonObject detail = record["detail"].DeepClone().AsObject();
                string name = (string)detail["name"];
                if (!name.Contains(q, StringComparison.OrdinalIgnoreCase))
                    continue;
                detail.Remove("aggregation");
                detail.Remove("aggregations");
                detail.Remove("watched");
                var keyName = new JsonObject { ["filterName"] = name.Substring(0, 1).ToUpperInvariant(), ["keyNumber"] = movies.Count.ToString(), ["start"] = "0" };
                movies.Add(new JsonObject { ["keyName"] = keyName, ["aggregation"] = detail });
            }
            return new JsonObject
            {
                ["status"] = 200, ["key"] = q, ["start"] = 0, ["count"] = -1, ["searchType"] = int.Parse(type ?? "1"),
                ["allSize"] = movies.Count, ["movieSize"] = movies.Count, ["tvSize"] = 0, ["collectionSize"] = 0,
                ["movies"] = movies
            };
        }
    }
}
