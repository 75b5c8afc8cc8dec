/*
 * A small HTTP server for tests, listening on a free loopback port. A background thread answers
 * each request from Replies, keyed by path, and records the last body plus query string for each
 * path in Requests. The port is found by briefly binding a TcpListener to port 0. Disposing stops
 * the listener, which ends the request loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace OrderCenter.Tests.HttpHelperTests
{
    /// <summary>An HttpListener on 127.0.0.1 answering each path with a set reply and keeping the last request body (and query) per path.</summary>
    public sealed class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Filled by tests before or between calls; the loop reads it for each request.
        /// </summary>
        public readonly Dictionary<string, string> Replies = new Dictionary<string, string>();
        /// <summary>
        /// Only the latest request per path is kept; later requests to the same path overwrite it.
        /// </summary>
        public readonly Dictionary<string, string> Requests = new Dictionary<string, string>();
        public readonly string Url;

        public LocalServer()
        {
            // Port 0 asks the system for a free port, which is read back and then released for the
            // HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // Background, so a server that is never disposed does not keep the test process alive.
            new Thread(Loop) { IsBackground = true }.Start();
        }

        void Loop()
        {
            try
            {
                while (true)
                {
                    // Blocks until a request arrives; after Stop it throws, which ends the loop.
                    var ctx = listener.GetContext();
                    string path = ctx.Request.Url.AbsolutePath;
                    // The query, such as "?token=TMP", is appended to the body so tests can check
                    // both in one string.
                    lock (Requests) Requests[path] = new StreamReader(ctx.Request.InputStream).ReadToEnd() + ctx.Request.Url.Query;
                    string reply;
                    if (!Replies.TryGetValue(path, out reply))
                    {
                        ctx.Response.StatusCode = 404;
                        // An unknown path gets a 404 with a JSON message naming the path, so a
                        // missing reply shows up in the client's error.
                        reply = "{\"code\":404,\"message\":\"no reply set for " + path + "\"}";
                    }
                    byte[] b = Encoding.UTF8.GetBytes(reply);
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    // Closing the response sends it, and the loop waits for the next request.
                    ctx.Response.Close();
                }
            }
            catch (Exception) { }
        }

        public void Dispose() { listener.Stop(); }
    }
}
