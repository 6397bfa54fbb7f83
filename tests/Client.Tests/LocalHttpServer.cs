/*
 * Serves canned HTTP responses on loopback for the client tests. The constructor finds a free
 * port, starts an HttpListener on it and starts a background loop. For each request, the loop
 * records it, asks the handler for a body and writes the response before it accepts the next
 * request. Dispose stops the listener, so the pending GetContextAsync throws and the catch ends
 * the loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Client.Tests
{
    /// <summary>
    /// An HttpListener on 127.0.0.1 with a free port. Each request gets the body that the handler
    /// returns for its path (null answers 404); requests are recorded. Stopped on Dispose.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Func<string, string> _handler;

        public LocalHttpServer(Func<string, string> handler)
        {
            _handler = handler;
            // Binding a TcpListener to port 0 makes the OS pick a free port. The port is read and
            // then released so that HttpListener can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            // The serve loop runs on the thread pool, and its task is never awaited.
            Task.Run(Serve);
        }

        public string Url { get; }

        public List<HttpListenerRequest> Requests { get; } = new List<HttpListenerRequest>();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                // Requests are added from the pool thread, so the adds are made under a lock on
                // the list.
                lock (Requests)
                    Requests.Add(context.Request);
                // The handler sees only the path and query, never the host or the port.
                var body = _handler(context.Request.Url.PathAndQuery);
                // A null body answers 404 with an empty body. Any string, even an empty one,
                // answers 200.
                context.Response.StatusCode = body == null ? 404 : 200;
                var bytes = Encoding.UTF8.GetBytes(body ?? "");
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
