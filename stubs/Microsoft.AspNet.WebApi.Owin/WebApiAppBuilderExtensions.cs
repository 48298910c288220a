// Stand-in for Microsoft.AspNet.WebApi.Owin (UseWebApi), which is not served here: hands each request,
// with the principal the bearer middleware set, to Web API's HttpServer and writes its answer back.
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Routing;
using Microsoft.Owin;

namespace Owin
{
    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder app, HttpConfiguration configuration)
        {
            return app.Use(typeof(HttpServerMiddleware), new HttpServer(configuration));
        }
    }

    internal class HttpServerMiddleware : OwinMiddleware
    {
        private readonly HttpMessageInvoker invoker;
        private readonly HttpServer server;

        public HttpServerMiddleware(OwinMiddleware next, HttpServer server) : base(next)
        {
            this.server = server;
            this.invoker = new HttpMessageInvoker(server, false);
        }

        /// <summary>
        /// Unlike the library's adapter, this stub never calls Next, so requests matching no route
        /// end here with Web API's 404 instead of reaching later middleware; it also sends with
        /// CancellationToken.None rather than the request's CallCancelled token, and fixes
        /// VirtualPathRoot at "/".
        /// </summary>
        public override async Task Invoke(IOwinContext context)
        {
            var request = new HttpRequestMessage(new HttpMethod(context.Request.Method), context.Request.Uri);
            request.Content = new StreamContent(context.Request.Body);
            foreach (var header in context.Request.Headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            request.SetRequestContext(new HttpRequestContext
            {
                Configuration = this.server.Configuration,
                Principal = context.Request.User ?? new ClaimsPrincipal(new ClaimsIdentity()),
                Url = new UrlHelper(request),
                VirtualPathRoot = "/"
            });

            using (var response = await this.invoker.SendAsync(request, CancellationToken.None))
            {
                context.Response.StatusCode = (int)response.StatusCode;
                var headers = response.Headers.Concat(response.Content?.Headers ?? Enumerable.Empty<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>>>());
                foreach (var header in headers)
                {
                    context.Response.Headers[header.Key] = header.Value.ToArray();
                }
                if (response.Content != null)
                {
                    await response.Content.CopyToAsync(context.Response.Body);
                }
            }
        }
    }
}
