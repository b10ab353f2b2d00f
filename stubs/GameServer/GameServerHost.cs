// stand-in for the game's server: the host and routing. An HttpListener on 127.0.0.1 that answers
// each path CMirotraApiManager sends (a POST with a url-encoded form, or a GET when the request has
// no form), picks the user by the "token" header, and writes the game's own model classes as JSON.
// Errors go out as ErrorCodeAck JSON with a non-2xx status, as CMirotraApiManager.on_error reads.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using GameServer.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace GameServerStandIn
{
    // An answer the client reads as ErrorCodeAck.
    public class ApiError : Exception
    {
        public readonly ErrorCode code;
        public ApiError(ErrorCode code, string message = null) : base(message ?? code.ToString()) { this.code = code; }
    }

    public class Request
    {
        public string path;
        public NameValueCollection form;   // null for a GET (a request built with no form)
        public NameValueCollection query;
        public string token;
        public ServerUser user;            // the token's user, for every path but the logins

        public bool has_form => form != null;
        public string text(string name) => form?[name] ?? query?[name];
        public long big(string name) => long.TryParse(text(name), out long v) ? v : 0;
        public int number(string name) => (int)big(name);
    }

    public partial class GameServerHost
    {
        public static readonly JsonSerializerSettings json = new JsonSerializerSettings
        {
            ContractResolver = new WritableOnly(),
            Converters = { new StringEnumConverter() },
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        // Members the client can read back: fields and properties with a public setter.
        class WritableOnly : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization serialization) =>
                base.CreateProperties(type, serialization)
                    .Where(p => !(p.DeclaringType.GetProperty(p.UnderlyingName, BindingFlags.Public | BindingFlags.Instance) is PropertyInfo pi)
                                || pi.GetSetMethod() != null)
                    .ToList();
        }

        delegate object Handler(Request request);

        readonly Dictionary<string, Handler> routes = new Dictionary<string, Handler>();
        // Paths that make or find their user themselves; every other path needs a known token.
        readonly HashSet<string> open_paths = new HashSet<string> { "serverinfo", "join", "testuser", "login", "loginwithstore", "loginwithgoogleplayerid", "loginwithsns" };
        readonly object gate = new object();
        HttpListener listener;
        Thread thread;

        public readonly Random random;
        public readonly Tables tables = new Tables();
        public string base_address { get; private set; }

        public GameServerHost(int seed = 1)
        {
            random = new Random(seed);
            add_account_routes();
            add_item_routes();
            add_hero_routes();
            add_ranking_routes();
        }

        // Starts listening on 127.0.0.1 (port 0 takes a free one) and gives the base address.
        public string start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            base_address = string.Format("http://127.0.0.1:{0}", port);
            listener = new HttpListener();
            listener.Prefixes.Add(base_address + "/");
            listener.Start();
            thread = new Thread(serve) { IsBackground = true, Name = "game server stand-in" };
            thread.Start();
            return base_address;
        }

        public void stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
            thread?.Join(2000);
        }

        void serve()
        {
            HttpListener current = listener;
            while (current != null && current.IsListening)
            {
                HttpListenerContext context;
                try { context = current.GetContext(); }
                catch (Exception) { return; }
                try { answer(context); }
                catch (Exception e) { Console.Error.WriteLine("[game server] " + e); }
            }
        }

        void answer(HttpListenerContext context)
        {
            var request = new Request
            {
                path = context.Request.Url.AbsolutePath.TrimEnd('/').Split('/').Last().ToLowerInvariant(),
                query = HttpUtility.ParseQueryString(context.Request.Url.Query),
                token = context.Request.Headers["token"],
            };
            if (context.Request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    request.form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }

            int status = 200;
            object result;
            lock (gate)
            {
                try
                {
                    if (!routes.TryGetValue(request.path, out Handler handler))
                        throw new ApiError(ErrorCode.SystemError, "unknown path " + request.path);
                    if (!open_paths.Contains(request.path))
                    {
                        request.user = find_by_token(request.token) ?? throw new ApiError(ErrorCode.NotFoundAccount);
                        refresh(request.user);
                    }
                    result = handler(request);
                }
                catch (ApiError e)
                {
                    status = 400;
                    result = new ErrorCodeAck(e.code, e.Message);
                }
                catch (Exception e)
                {
                    status = 500;
                    result = new ErrorCodeAck(ErrorCode.SystemError, e.Message);
                }
            }

            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result, json));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        // Runnable by itself: dotnet run --project stubs/GameServer -- --port N [--seed N]
        public static void Main(string[] args)
        {
            int port = 0, seed = 1;
            for (int i = 0; i + 1 < args.Length; ++i)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            }
            var server = new GameServerHost(seed);
            Console.WriteLine("game server stand-in listening on " + server.start(port));
            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
            quit.WaitOne();
            server.stop();
        }
    }
}
