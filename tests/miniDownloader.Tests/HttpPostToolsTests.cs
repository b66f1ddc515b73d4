/*
 * Runs HttpPostTools against a local HttpListener that echoes each request, so the assertions can
 * see the method, address, content type and body that were sent. A second test points a request at
 * a port where nothing listens. The success callback receives null there, and its exception
 * travels on to the error callback. Call turns both callbacks into one blocking result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace miniDownloader.Tests
{
    public class HttpPostToolsTests
    {
        private static int FreePort()
        {
            // Port 0 asks the system for a free port, which is released again at once so
            // HttpListener can bind it.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        // Starts a request and waits for whichever callback it reaches.
        private static string Call(Action<Action<string>, Action<Exception>> send)
        {
            var done = new TaskCompletionSource<string>();
            send(result => done.TrySetResult(result), error => done.TrySetException(error));
            // The 20-second limit fails the test rather than hanging; if the error callback ran,
            // Wait throws an AggregateException around that error.
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(20)));
            return done.Task.Result;
        }

        [Fact]
        public void PostAndGetSendEncodedParametersAndHandBackTheBody()
        {
            // HttpListener prefixes must end with '/'.
            string url = $"http://127.0.0.1:{FreePort()}/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // Answers each request with its method, address, content type and body.
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context = listener.GetContext();
                        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        // The echo has the form "METHOD rawUrl contentType body", separated by
                        // spaces.
                        byte[] answer = System.Text.Encoding.UTF8.GetBytes($"{context.Request.HttpMethod} {context.Request.RawUrl} {context.Request.ContentType} {body}");
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        context.Response.Close();
                    }
                });

                var tools = HttpPostTools.Instance;
                // EscapeDataString turns "a b&c" into a%20b%26c, so the '&' inside the value does
                // not split a pair; pairs keep their insertion order.
                Assert.Equal("POST / application/x-www-form-urlencoded name=a%20b%26c&gid=g",
                    Call((ok, error) => tools.PostRequestWithCallback(url, new Dictionary<string, string> { { "name", "a b&c" }, { "gid", "g" } }, ok, error)));
                // The Ex variant sends each value's ToString(), so the long 100 becomes "100".
                Assert.Equal("POST / application/x-www-form-urlencoded time=100",
                    Call((ok, error) => tools.PostRequestWithCallbackEx(url, new Dictionary<string, object> { { "time", 100L } }, ok, error)));
                // Only the prefix is checked, because a GET carries no content type or body.
                Assert.StartsWith("GET /?name=a%20b&gid=g ",
                    Call((ok, error) => tools.GetWithParameters(url, new Dictionary<string, string> { { "name", "a b" }, { "gid", "g" } }, ok, error)));
            }
        }

        [Fact]
        public void NoServerHandsNullToSuccessAndItsExceptionToError()
        {
            // A sentinel that shows whether the success callback ran at all.
            string received = "not called";
            var thrown = new InvalidOperationException("handler failed");

            // With nothing listening, the success callback receives null and then throws; Send
            // catches that exception and hands it to the error callback, which faults Call's task.
            var error = Assert.Throws<AggregateException>(() => Call((ok, fail) => HttpPostTools.Instance.PostRequestWithCallback(
                $"http://127.0.0.1:{FreePort()}/", new Dictionary<string, string> { { "gid", "g" } },
                result => { received = result; throw thrown; }, fail)));

            Assert.Null(received);
            Assert.Same(thrown, error.InnerException);
        }
    }
}
