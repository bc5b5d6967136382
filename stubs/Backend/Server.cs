// Stand-in for the game's back end (its REST API server): a small HTTP server on 127.0.0.1:8000
// that answers from the data it keeps in memory (Store). Endpoints live in a route table
// (method + path -> handler); each part of the game adds its own with Server.Map.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    /// <summary>One request as a handler sees it.</summary>
    public class Request
    {
        public string Method;
        public string Path;
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Body;

        /// <summary>The body as a JSON object (empty when there is none).</summary>
        public JObject Json()
        {
            return string.IsNullOrWhiteSpace(Body) ? new JObject() : JObject.Parse(Body);
        }

        /// <summary>The token of an "Authorization: Bearer ..." header, or null.</summary>
        public string BearerToken()
        {
            return Headers.TryGetValue("Authorization", out var value) && value.StartsWith("Bearer ") ? value.Substring(7) : null;
        }
    }

    /// <summary>Status code and JSON body of an answer.</summary>
    public class Response
    {
        public int Status = 200;
        public string Body = "";

        public static Response Json(int status, object body)
        {
            return new Response { Status = status, Body = JsonConvert.SerializeObject(body) };
        }

        /// <summary>The game's usual answer: {"responseStatus":{"code","message"}, ...fields of data}.</summary>
        public static Response WithStatus(int status, int code, string message, object data = null)
        {
            var json = data == null ? new JObject() : JObject.FromObject(data);
            json["responseStatus"] = new JObject { ["code"] = code, ["message"] = message };
            return new Response { Status = status, Body = json.ToString(Formatting.None) };
        }
    }

    public static class Server
    {
        public const string Address = "http://127.0.0.1:8000";

        private static readonly object _lock = new object();
        private static readonly Dictionary<string, Func<Request, Response>> _routes = new Dictionary<string, Func<Request, Response>>();
        private static HttpListener _listener;

        /// <summary>The data the server answers from.</summary>
        public static Store Data { get; private set; } = new Store();

        static Server()
        {
            StartRoutes.Register();
            SignInRoutes.Register();
            CityRoutes.Register();
            PremiumRoutes.Register();
            ReceiptRoutes.Register();
            HelpRoutes.Register();
            SchoolRoutes.Register();
        }

        private static readonly List<(string prefix, Func<Request, Response> handler)> _prefixRoutes = new List<(string, Func<Request, Response>)>();

        /// <summary>Adds the handler of method + every path that starts with pathPrefix (paths with ids), used when no exact route matches.</summary>
        public static void MapPrefix(string method, string pathPrefix, Func<Request, Response> handler)
        {
            lock (_lock) _prefixRoutes.Add((method.ToUpperInvariant() + " " + pathPrefix, handler));
        }

        /// <summary>Adds or replaces the handler of method + path (path without query).</summary>
        public static void Map(string method, string path, Func<Request, Response> handler)
        {
            lock (_lock) _routes[method.ToUpperInvariant() + " " + path] = handler;
        }

        /// <summary>Puts the data back to its seeded state (for tests).</summary>
        public static void ResetData()
        {
            lock (_lock) Data = new Store();
        }

        /// <summary>Starts the server once per process. If another process holds the port, retries for about a minute.</summary>
        public static void EnsureStarted()
        {
            lock (_lock)
            {
                if (_listener != null) return;
                var deadline = DateTime.UtcNow.AddSeconds(600);
                while (true)
                {
                    var listener = new HttpListener();
                    listener.Prefixes.Add(Address + "/");
                    listener.Prefixes.Add("http://localhost:8000/");
                    try
                    {
                        listener.Start();
                        _listener = listener;
                        break;
                    }
                    catch (HttpListenerException) when (DateTime.UtcNow < deadline)
                    {
                        listener.Close();
                        Thread.Sleep(500);
                    }
                }
                var thread = new Thread(Listen) { IsBackground = true, Name = "Backend" };
                thread.Start();
            }
        }

        private static void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            Response response;
            try
            {
                var request = new Request
                {
                    Method = context.Request.HttpMethod.ToUpperInvariant(),
                    Path = context.Request.Url.AbsolutePath,
                };
                foreach (string key in context.Request.QueryString)
                {
                    if (key != null) request.Query[key] = context.Request.QueryString[key];
                }
                foreach (string key in context.Request.Headers)
                {
                    request.Headers[key] = context.Request.Headers[key];
                }
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    request.Body = reader.ReadToEnd();
                }

                Func<Request, Response> handler;
                lock (_lock) _routes.TryGetValue(request.Method + " " + request.Path, out handler);
                if (handler == null)
                {
                    lock (_lock) handler = _prefixRoutes.Where(r => (request.Method + " " + request.Path).StartsWith(r.prefix)).OrderByDescending(r => r.prefix.Length).Select(r => r.handler).FirstOrDefault();
                }
                if (handler == null)
                {
                    response = Response.Json(404, new { error = "No endpoint " + request.Method + " " + request.Path });
                }
                else
                {
                    lock (Data) response = handler(request);
                }
            }
            catch (Exception e)
            {
                response = Response.Json(500, new { error = e.Message });
            }

            try
            {
                var bytes = Encoding.UTF8.GetBytes(response.Body ?? "");
                context.Response.StatusCode = response.Status;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away or the listener answered by itself (e.g. 411): nothing to send.
            }
        }
    }
}
