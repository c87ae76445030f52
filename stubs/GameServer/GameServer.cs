// Stand-in for the game's server: HTTP on 127.0.0.1, one player's state in memory (seeded from seed.json), every API the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>An API error: the answer's result code.</summary>
    public class ApiError : Exception
    {
        public int Code { get; }
        public ApiError(int code) : base("api error " + code) { Code = code; }
    }

    public partial class GameServer : IDisposable
    {
        private readonly int requestedPort;
        private HttpListener listener;
        private Thread loop;
        private readonly Dictionary<string, Func<JsonObject, JsonNode>> apis = new Dictionary<string, Func<JsonObject, JsonNode>>();

        /// <summary>Lock held while a request is handled; take it when reading State from another thread.</summary>
        public readonly object SyncRoot = new object();
        /// <summary>The player's state (and the game's data) as a mutable JSON tree, seeded from seed.json.</summary>
        public JsonObject State { get; private set; }
        /// <summary>Base URL ending with '/', set by Start().</summary>
        public string Url { get; private set; }
        /// <summary>Random source for draws, combine success and drops (seeded, so a run repeats; replace it for other results).</summary>
        public Random Rng { get; set; } = new Random(1);
        /// <summary>Added to the clock (e.g. to let stamina recover in a test).</summary>
        public TimeSpan TimeShift { get; set; }

        /// <summary>When on, every API answers result 2 with the maintenance fields (admins with a session pass).</summary>
        public bool Maintenance { get; set; }
        public string MaintenanceMessage { get { return S(MaintNode, "message", ""); } set { MaintNode["message"] = value; } }
        public string MaintenanceStart { get { return S(MaintNode, "start_date", ""); } set { MaintNode["start_date"] = value; } }
        public string MaintenanceEnd { get { return S(MaintNode, "end_date", ""); } set { MaintNode["end_date"] = value; } }
        /// <summary>1: show the period, 0: hide it.</summary>
        public int MaintenanceTermDisplay { get { return (int)I(MaintNode, "term_disp_flg", 0); } set { MaintNode["term_disp_flg"] = value; } }
        private JsonObject MaintNode { get { return Obj(State, "maintenance"); } }

        public GameServer(string seedPath = null, int port = 0)
        {
            requestedPort = port;
            string path = seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            State = (JsonObject)JsonNode.Parse(File.ReadAllText(path));
            InitState();
            RegisterApis();
        }

        public DateTime Now { get { return DateTime.UtcNow + TimeShift; } }
        public long NowUnix { get { return new DateTimeOffset(DateTime.SpecifyKind(Now, DateTimeKind.Utc)).ToUnixTimeSeconds(); } }
        public string NowString { get { return Fmt(Now); } }
        public static string Fmt(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss"); }

        public void Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                int port = requestedPort;
                if (port == 0)
                {
                    var probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();
                }
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try { l.Start(); }
                catch (HttpListenerException) when (requestedPort == 0 && attempt < 5) { l.Close(); continue; }
                listener = l;
                Url = "http://127.0.0.1:" + port + "/";
                break;
            }
            loop = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            loop.Start();
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l != null)
            {
                try { l.Stop(); l.Close(); } catch (Exception) { }
            }
        }

        public void Dispose() { Stop(); }

        private void Loop()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e)
                {
                    try { Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.ToString())); } catch (Exception) { }
                }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath.TrimStart('/'));
            string body = "";
            if (ctx.Request.HasEntityBody)
            {
                using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
            }
            byte[] bytes;
            string type = "application/json; charset=utf-8";
            int status = 200;
            lock (SyncRoot)
            {
                if (path.StartsWith("master_data/")) { bytes = MasterData(path.Substring(12), out status); }
                else if (path.StartsWith("asset_bundle/")) { bytes = AssetBundle(path.Substring(13), out type); }
                else if (path.StartsWith("banner/")) { bytes = BlankPng; type = "image/png"; }
                else if (path.StartsWith("page/")) { bytes = Encoding.UTF8.GetBytes("<html><body><h1>" + WebUtility.HtmlEncode(path.Substring(5)) + "</h1><p>Game page.</p></body></html>"); type = "text/html; charset=utf-8"; }
                else { bytes = Encoding.UTF8.GetBytes(Api(path, body).ToJsonString(JsonOpts)); }
            }
            Send(ctx, status, type, bytes);
        }

        private static void Send(HttpListenerContext ctx, int status, string type, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }

        /// <summary>Answers one API call (url without leading '/', body a JSON object or empty).</summary>
        public JsonObject Api(string url, string body)
        {
            JsonObject req = null;
            req = ParseRequest(body);
            var answer = new JsonObject();
            if (Maintenance && !(B(Obj(State, "account"), "is_admin") && HasValidSession(req)))
            {
                var m = MaintenanceFields();
                answer["result"] = 2;
                answer["data"] = m.DeepClone();
                foreach (var kv in m) answer[kv.Key] = kv.Value.DeepClone();
                answer["server_time"] = NowString;
                return answer;
            }
            Func<JsonObject, JsonNode> fn;
            int result = 0;
            JsonNode data = null;
            if (!apis.TryGetValue(url, out fn))
            {
                result = 999;
            }
            else
            {
                try { data = fn(req) ?? new JsonObject(); }
                catch (ApiError e) { result = e.Code; data = null; }
            }
            answer["result"] = result;
            answer["data"] = data;
            answer["server_time"] = NowString;
            return answer;
        }

        /// <summary>The request: a JSON object body; also accepted: form fields (a field holding a JSON object is taken as the request).</summary>
        private static JsonObject ParseRequest(string body)
        {
            body = (body ?? "").Trim();
            if (body.Length == 0) return new JsonObject();
            try
            {
                if (body.StartsWith("{") || body == "null") return JsonNode.Parse(body) as JsonObject ?? new JsonObject();
            }
            catch (Exception) { return new JsonObject(); }
            var form = new JsonObject();
            foreach (var pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0) continue;
                string k = WebUtility.UrlDecode(pair.Substring(0, eq)), v = WebUtility.UrlDecode(pair.Substring(eq + 1));
                if (v.StartsWith("{"))
                {
                    try { if (JsonNode.Parse(v) is JsonObject o) return o; } catch (Exception) { }
                }
                form[k] = v;
            }
            return form;
        }

        private JsonObject MaintenanceFields()
        {
            var m = MaintNode;
            return new JsonObject
            {
                ["type"] = I(m, "type", 1),
                ["start_date"] = S(m, "start_date", ""),
                ["end_date"] = S(m, "end_date", ""),
                ["term_disp_flg"] = I(m, "term_disp_flg", 0),
                ["message"] = S(m, "message", ""),
                ["is_admin"] = B(Obj(State, "account"), "is_admin"),
            };
        }

        private bool HasValidSession(JsonObject req)
        {
            string s = S(req, "session");
            return !string.IsNullOrEmpty(s) && s == S(Obj(State, "account"), "session");
        }

        // ---- GET data ----

        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        private byte[] MasterData(string table, out int status)
        {
            status = 200;
            JsonObject o;
            switch (table)
            {
                case "master_characters": o = new JsonObject { ["character"] = MasterCharacters() }; break;
                case "master_tips": o = new JsonObject { ["info"] = Arr(State, "tips").DeepClone() }; break;
                case "master_gacha_rate_infos": o = new JsonObject { ["infos"] = MasterGachaRates() }; break;
                case "master_skill_levels": o = new JsonObject { ["skill"] = MasterSkills() }; break;
                case "master_missions": o = new JsonObject { ["mission"] = MasterMissions() }; break;
                default: status = 404; return Encoding.UTF8.GetBytes("{}");
            }
            o["version"] = I(Obj(State, "master_versions"), table, 1);
            return Encoding.UTF8.GetBytes(o.ToJsonString(JsonOpts));
        }

        private byte[] AssetBundle(string name, out string type)
        {
            // "list": the JSON array of bundle names the downloader fetches; each bundle itself is blank content
            if (name == "list") { type = "application/json; charset=utf-8"; return Encoding.UTF8.GetBytes(State["asset_bundles"].ToJsonString(JsonOpts)); }
            type = "application/octet-stream";
            return new byte[0];
        }

        // ---- JSON helpers ----

        private static readonly System.Text.Json.JsonSerializerOptions JsonOpts = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static long I(JsonNode o, string key, long def = 0)
        {
            var n = o == null ? null : o[key];
            return ToLong(n, def);
        }

        public static long ToLong(JsonNode n, long def = 0)
        {
            if (n == null) return def;
            if (n is JsonValue)
            {
                var kind = n.GetValueKind();
                if (kind == System.Text.Json.JsonValueKind.Number)
                {
                    string t = n.ToJsonString();
                    long l;
                    if (long.TryParse(t, out l)) return l;
                    double d;
                    if (double.TryParse(t, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) return (long)d;
                }
                else if (kind == System.Text.Json.JsonValueKind.String)
                {
                    long l;
                    if (long.TryParse(n.GetValue<string>(), out l)) return l;
                }
                else if (kind == System.Text.Json.JsonValueKind.True) return 1;
                else if (kind == System.Text.Json.JsonValueKind.False) return 0;
            }
            return def;
        }

        public static string S(JsonNode o, string key, string def = null)
        {
            var n = o == null ? null : o[key];
            if (n == null) return def;
            if (n is JsonValue && n.GetValueKind() == System.Text.Json.JsonValueKind.String) return n.GetValue<string>();
            return n.ToJsonString();
        }

        public static bool B(JsonNode o, string key)
        {
            var n = o == null ? null : o[key];
            if (n == null) return false;
            var kind = n.GetValueKind();
            if (kind == System.Text.Json.JsonValueKind.True) return true;
            if (kind == System.Text.Json.JsonValueKind.False) return false;
            return ToLong(n) != 0;
        }

        public static JsonArray Arr(JsonObject o, string key)
        {
            var a = o[key] as JsonArray;
            if (a == null) { a = new JsonArray(); o[key] = a; }
            return a;
        }

        public static JsonObject Obj(JsonObject o, string key)
        {
            var a = o[key] as JsonObject;
            if (a == null) { a = new JsonObject(); o[key] = a; }
            return a;
        }

        public static List<long> Longs(JsonNode n)
        {
            var list = new List<long>();
            var a = n as JsonArray;
            if (a != null) foreach (var x in a) list.Add(ToLong(x));
            else if (n != null) list.Add(ToLong(n));
            return list;
        }

        private static JsonArray ToArray(IEnumerable<JsonNode> nodes)
        {
            var a = new JsonArray();
            foreach (var n in nodes) a.Add(n);
            return a;
        }
    }
}
