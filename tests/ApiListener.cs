/*
 * Serves fixed HTTP replies on a loopback port for tests and logs each request it receives. The
 * constructor picks a free port, starts the HttpListener and runs Serve on the thread pool. Serve
 * logs each request into Requests, then looks up the reply that Reply stored for that path and
 * writes it. Reply and Serve share the replies map under a lock, so a test can replace a reply
 * between calls. Dispose closes the listener, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A small HTTP listener on 127.0.0.1 that answers each path with the body a test gives and
    /// records every request that came in.
    /// </summary>
    public sealed class ApiListener : IDisposable
    {
        public record Request(string Path, NameValueCollection Query, NameValueCollection Headers, string Body);

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, (int, string)> replies = new Dictionary<string, (int, string)>();
        public List<Request> Requests { get; } = new List<Request>();
        public string Url { get; }

        public ApiListener()
        {
            // Port 0 lets the OS choose a free port. The probe is stopped right away so that
            // HttpListener can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public ApiListener Reply(string path, string body, int status = 200)
        {
            lock (replies)
                replies[path] = (status, body);
            return this;
        }

        public Request Last(string path) => Requests.FindLast(r => r.Path == path);

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // After Dispose closes the listener, the pending GetContextAsync throws and the
                // catch ends the loop.
                try { context = await listener.GetContextAsync(); }
                catch { return; }
                var request = context.Request;
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                // The request is logged before the reply is written, so by the time the client's
                // call returns, Last can find it.
                lock (Requests)
                    Requests.Add(new Request(request.Url.AbsolutePath, request.QueryString, request.Headers, body));
                (int status, string text) reply;
                // Paths match AbsolutePath exactly, case included, and the query string plays no
                // part. A path with no reply gets 404 with an empty body.
                lock (replies)
                    if (!replies.TryGetValue(request.Url.AbsolutePath, out reply))
                        reply = (404, "");
                context.Response.StatusCode = reply.status;
                var bytes = Encoding.UTF8.GetBytes(reply.text);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
