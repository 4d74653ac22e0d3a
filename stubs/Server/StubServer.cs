// Stands in for the servers the app talks to: DalvaRio's clinical, guardian (restapi and mpi) and
// care servers, the ANVISA medicines registry, Google's OAuth token endpoint and the profile-image
// host. It is a small ASP.NET Core (Kestrel) server on 127.0.0.1; every original host becomes a
// path prefix, so https://clinical.example/rest/v1/X is served at http://127.0.0.1:PORT/clinical.example/rest/v1/X.
// This file holds the start/stop entry, the router and the request/reply helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DalvaRio.StubServer
{
    public static class StubServer
    {
        private static WebApplication _app;

        /// <summary>"http://127.0.0.1:PORT" while running, else null.</summary>
        public static string BaseUrl { get; private set; }

        /// <summary>Every SMS and e-mail the server "sent" (validation codes, new passwords), in order.</summary>
        public static IReadOnlyList<string> Outbox => Accounts.Outbox;

        /// <summary>
        /// Starts the server on 127.0.0.1 (port 0 takes a free port) and returns its base URL.
        /// dataFolder holds state.json and the uploaded files; null means
        /// LocalApplicationData/DalvaRioServer.
        /// </summary>
        public static async Task<string> StartAsync(int port = 0, string dataFolder = null)
        {
            if (_app != null)
                return BaseUrl;

            Store.Open(dataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "DalvaRioServer"),
                       Path.Combine(AppContext.BaseDirectory, "data"));
            Router.Routes.Clear();
            Accounts.Map();
            Clinical.Map();
            Mpi.Map();
            Care.Map();
            External.Map();

            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.Services.AddSingleton<IHostLifetime, QuietLifetime>();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            app.Run(Router.Dispatch);
            await app.StartAsync();

            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            BaseUrl = "http://127.0.0.1:" + new Uri(address).Port;
            _app = app;
            return BaseUrl;
        }

        public static async Task StopAsync()
        {
            if (_app == null)
                return;
            var app = _app;
            _app = null;
            BaseUrl = null;
            await app.StopAsync();
            await app.DisposeAsync();
        }

        /// <summary>Leaves Ctrl+C and SIGTERM to the process that hosts the server.</summary>
        private sealed class QuietLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }

    public static class Program
    {
        /// <summary>dotnet run --project stubs/Server [port] — serves until killed.</summary>
        public static async Task Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var url = await StubServer.StartAsync(port);
            Console.WriteLine(url);
            var done = new TaskCompletionSource();
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; done.TrySetResult(); }))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.TrySetResult(); }))
                await done.Task;
            await StubServer.StopAsync();
        }
    }

    /// <summary>One request, read in full before a handler sees it.</summary>
    public class Call
    {
        public string Method;
        public string Path;
        public Dictionary<string, string> Params = new Dictionary<string, string>();
        public IQueryCollection QueryValues;
        public IHeaderDictionary Headers;
        public string Body = "";
        public byte[] BodyBytes = new byte[0];
        public IFormCollection Form;
        public string BaseUrl;
        public JObject Token;

        public string this[string name] => Params.TryGetValue(name, out var v) ? v : null;

        /// <summary>A query value, with the zero-width space the app puts before one token removed.</summary>
        public string Query(string name) => QueryValues.TryGetValue(name, out var v) ? v.ToString().Trim('\u200B', ' ') : null;

        public string FormValue(string name) => Form != null && Form.TryGetValue(name, out var v) ? v.ToString().Trim('\u200B') : null;

        /// <summary>The body as a JSON object (a JSON string holding an object is unwrapped), or null.</summary>
        public JObject Json()
        {
            try
            {
                var token = JToken.Parse(Body);
                if (token.Type == JTokenType.String)
                    token = JToken.Parse((string)token);
                return token as JObject;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    /// <summary>What a handler answers.</summary>
    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Bytes = new byte[0];

        public static Reply Json(int status, object value) =>
            new Reply { Status = status, Bytes = Encoding.UTF8.GetBytes(value is string s ? s : JsonConvert.SerializeObject(value)) };

        public static Reply Text(int status, string text) =>
            new Reply { Status = status, ContentType = "text/plain; charset=utf-8", Bytes = Encoding.UTF8.GetBytes(text ?? "") };

        /// <summary>A refusal; the app shows Error.Description (the body) as it is, so it is plain text.</summary>
        public static Reply Error(int status, string description) => Text(status, description);

        public static Reply File(string contentType, byte[] bytes) => new Reply { ContentType = contentType, Bytes = bytes };
    }

    public static class Router
    {
        public class Route
        {
            public string Verb;
            public string[] Parts;
            public bool Open;
            public Func<Call, Reply> Handler;
        }

        public static readonly List<Route> Routes = new List<Route>();

        /// <summary>
        /// template: "/host/path/{name}/..." ; a last part "{*name}" takes the rest of the path.
        /// open: the route answers even when the request carries an expired or unknown token.
        /// </summary>
        public static void Map(string verb, string template, Func<Call, Reply> handler, bool open = false) =>
            Routes.Add(new Route { Verb = verb, Parts = Split(template), Open = open, Handler = handler });

        private static string[] Split(string path) => path.Split('/', StringSplitOptions.RemoveEmptyEntries);

        private static bool Match(Route route, string[] parts, Dictionary<string, string> values)
        {
            values.Clear();
            for (int i = 0; i < route.Parts.Length; i++)
            {
                var p = route.Parts[i];
                if (p.StartsWith("{*"))
                {
                    values[p.Substring(2, p.Length - 3)] = string.Join("/", parts.Skip(i));
                    return parts.Length > i;
                }
                if (i >= parts.Length)
                    return false;
                if (p.StartsWith("{"))
                    values[p.Substring(1, p.Length - 2)] = parts[i];
                else if (!string.Equals(p, parts[i], StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return parts.Length == route.Parts.Length;
        }

        public static async Task Dispatch(HttpContext ctx)
        {
            var request = ctx.Request;
            var call = new Call
            {
                Method = request.Method,
                Path = Uri.UnescapeDataString(request.Path.Value ?? "/"),
                QueryValues = request.Query,
                Headers = request.Headers,
                BaseUrl = "http://" + request.Host.Value
            };
            if (request.HasFormContentType)
            {
                call.Form = await request.ReadFormAsync();
            }
            else
            {
                using (var buffer = new MemoryStream())
                {
                    await request.Body.CopyToAsync(buffer);
                    call.BodyBytes = buffer.ToArray();
                    call.Body = Encoding.UTF8.GetString(call.BodyBytes);
                }
            }

            Reply reply;
            lock (Store.Gate)
            {
                reply = Handle(call);
                if (call.Method != "GET" && reply.Status < 300)
                    Store.Save();
            }

            ctx.Response.StatusCode = reply.Status;
            ctx.Response.ContentType = reply.ContentType;
            ctx.Response.ContentLength = reply.Bytes.Length;
            await ctx.Response.Body.WriteAsync(reply.Bytes, 0, reply.Bytes.Length);
        }

        private static Reply Handle(Call call)
        {
            var parts = Split(call.Path);
            // A URL of this server passed once more through the app's DALVARIO_SERVER rewrite
            // arrives as /127.0.0.1:PORT/host/...; the inner address is dropped.
            if (parts.Length > 1 && Regex.IsMatch(parts[0], @"^(127\.0\.0\.1|localhost)(:\d+)?$"))
                parts = parts.Skip(1).ToArray();
            var values = new Dictionary<string, string>();
            bool pathKnown = false;
            foreach (var route in Routes)
            {
                if (!Match(route, parts, values))
                    continue;
                pathKnown = true;
                if (route.Verb != call.Method)
                    continue;
                call.Params = new Dictionary<string, string>(values);
                var tokenKey = Accounts.TokenKeyOf(call);
                if (tokenKey != null)
                {
                    call.Token = Accounts.FindToken(tokenKey);
                    if (!route.Open && (call.Token == null || Accounts.Expired(call.Token)))
                        return Reply.Error(401, "accessTokenKey invalid or expired");
                }
                try
                {
                    return route.Handler(call);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("stub server: " + call.Method + " " + call.Path + ": " + e);
                    return Reply.Error(500, e.Message);
                }
            }
            return pathKnown ? Reply.Error(405, "method not allowed") : Reply.Error(404, "no such resource: " + call.Path);
        }
    }
}
