// Stand-in for Microsoft.AspNet.WebApi.Cors, which is not served here: EnableCors() turns CORS on for a configuration,
// and [EnableCors] then adds the Access-Control-Allow-* headers to the answers of its controllers.
using System;
using System.Linq;
using System.Web.Http.Filters;

namespace System.Web.Http.Cors
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class EnableCorsAttribute : ActionFilterAttribute
    {
        internal const string EnabledKey = "Stubs.CorsEnabled";

        private readonly string headers;
        private readonly string methods;
        private readonly string origins;

        public EnableCorsAttribute(string origins, string headers, string methods)
        {
            this.origins = origins;
            this.headers = headers;
            this.methods = methods;
        }

        public bool SupportsCredentials { get; set; }

        /// <summary>
        /// Unlike the library, which answers preflight OPTIONS requests in a message handler that
        /// EnableCors registers, this stub only adds headers after an action has run, and sends
        /// Allow-Headers and Allow-Methods on every response.
        /// </summary>
        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            var request = actionExecutedContext.Request;
            var response = actionExecutedContext.Response;
            if (response == null || !actionExecutedContext.ActionContext.ControllerContext.Configuration.Properties.ContainsKey(EnabledKey)
                || !request.Headers.TryGetValues("Origin", out var requestOrigins))
            {
                return;
            }
            string origin = requestOrigins.First();
            if (this.origins != "*" && !this.origins.Split(',').Select(x => x.Trim()).Contains(origin))
            {
                return;
            }
            response.Headers.Add("Access-Control-Allow-Origin", this.origins == "*" && !this.SupportsCredentials ? "*" : origin);
            response.Headers.Add("Access-Control-Allow-Headers", this.headers);
            response.Headers.Add("Access-Control-Allow-Methods", this.methods);
            if (this.SupportsCredentials)
            {
                response.Headers.Add("Access-Control-Allow-Credentials", "true");
            }
        }
    }

    public static class CorsHttpConfigurationExtensions
    {
        public static void EnableCors(this HttpConfiguration httpConfiguration)
        {
            httpConfiguration.Properties[EnableCorsAttribute.EnabledKey] = true;
        }
    }
}
