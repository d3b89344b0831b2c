namespace Privilge.Tests
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    /// <summary>
    /// An HttpListener on 127.0.0.1 at a free port, answering each request with the handler.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Thread thread;
        public int Requests;

        public TestServer(Action<HttpListenerContext> handler)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch { return; }
                    Interlocked.Increment(ref Requests);
                    try { handler(context); } catch { }
                    try { context.Response.Close(); } catch { }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        public string Url { get; private set; }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
