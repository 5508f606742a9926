// Stand-in for the game's server: answers the game's m_json_*.php endpoints on 127.0.0.1 from its
// own data files (data/) and the state it keeps per user in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class StandInServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<Dictionary<string, string>, object>> endpoints = new Dictionary<string, Func<Dictionary<string, string>, object>>();
        readonly object gate = new object();
        readonly string dataFolder;

        public int Port { get; private set; }
        public string Url => "http://127.0.0.1:" + Port + "/";
        /// <summary>One line per request: its path and form fields.</summary>
        public event Action<string> RequestLogged;
        public readonly List<string> Log = new List<string>();
        /// <summary>Each request's path and form fields, in order.</summary>
        public readonly List<(string path, Dictionary<string, string> form)> Requests = new List<(string, Dictionary<string, string>)>();

        /// <summary>The versions the version check answers with, and its notice.</summary>
        public JObject Version { get; }
        /// <summary>The promotion of another app served to the game, or null for none.</summary>
        public JObject CrossPromotion { get; set; }

        public StandInServer(string dataFolder = null)
        {
            this.dataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data");
            Version = Data("version.json");
            CrossPromotion = Data("cross_promotion.json")["campaign"] as JObject;
            endpoints["m_json_version.php"] = form => Version;
            endpoints["m_json_cross_promotion.php"] = form => form.ContainsKey("log") ? (object)new JObject { ["result"] = "1" } : new JObject { ["campaign"] = CrossPromotion };
            AddEndpoints();
        }

        partial void AddEndpoints();

        JObject Data(string name) => JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, name)));

        /// <summary>Listens on the port, or on a free one when port is 0.</summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(context));
            }
        }

        void Answer(HttpListenerContext context)
        {
            string body;
            byte[] raw = null;
            int status = 200;
            try
            {
                var form = ReadForm(context.Request);
                string path = context.Request.Url.AbsolutePath.Trim('/');
                string line = context.Request.HttpMethod + " /" + path + " " + string.Join("&", form.Keys);
                lock (gate) { Log.Add(line); Requests.Add((path, form)); }
                RequestLogged?.Invoke(line);
                if (path == "") body = "ok";
                else if (endpoints.TryGetValue(path, out var handler))
                {
                    object reply;
                    lock (gate) reply = handler(form);
                    raw = reply as byte[];
                    body = reply is string s ? s : raw != null ? "" : JsonConvert.SerializeObject(reply, Formatting.None);
                }
                else { status = 404; body = "no such endpoint"; }
            }
            catch (Exception e)
            {
                status = 500;
                body = e.Message;
            }
            var bytes = raw ?? Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = raw != null ? "image/png" : "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, string>();
            void Add(string encoded)
            {
                foreach (var pair in encoded.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            Add(request.Url.Query.TrimStart('?'));
            if (request.HasEntityBody)
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    Add(reader.ReadToEnd());
            return form;
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }
    }
}
