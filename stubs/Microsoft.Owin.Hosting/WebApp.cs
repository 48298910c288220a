// Stand-in for Microsoft.Owin.Hosting and its HttpListener server, which are not served here:
// serves an IAppBuilder pipeline over System.Net.HttpListener until the returned object is disposed.
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            object startup = Activator.CreateInstance(typeof(TStartup));
            return Start(url, app => typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) }).Invoke(startup, new object[] { app }));
        }

        public static IDisposable Start(string url, Action<IAppBuilder> startup)
        {
            var appBuilder = new AppBuilder();
            startup(appBuilder);
            OwinMiddleware pipeline = appBuilder.Build();

            var listener = new HttpListener();
            listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext listenerContext;
                    try
                    {
                        listenerContext = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    _ = Task.Run(() => HandleAsync(pipeline, listenerContext));
                }
            });
            return listener;
        }

        private static async Task HandleAsync(OwinMiddleware pipeline, HttpListenerContext listenerContext)
        {
            var response = listenerContext.Response;
            try
            {
                var context = new OwinContext();
                context.Request.Method = listenerContext.Request.HttpMethod;
                context.Request.Uri = listenerContext.Request.Url;
                context.Request.Body = listenerContext.Request.InputStream;
                foreach (string key in listenerContext.Request.Headers.AllKeys)
                {
                    context.Request.Headers[key] = listenerContext.Request.Headers.GetValues(key);
                }

                await pipeline.Invoke(context);

                response.StatusCode = context.Response.StatusCode;
                foreach (var header in context.Response.Headers)
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        response.ContentType = header.Value.FirstOrDefault();
                    }
                    else if (!header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    {
                        response.Headers[header.Key] = string.Join(", ", header.Value);
                    }
                }
                // The whole answer is held in memory and sent with its length only after the
                // pipeline ends, dropping any Content-Length the pipeline set; Katana's
                // HttpListener server instead gives the pipeline the listener's output stream to
                // write to directly.
                var body = (System.IO.MemoryStream)context.Response.Body;
                response.ContentLength64 = body.Length;
                body.WriteTo(response.OutputStream);
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception);
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }
    }
}
