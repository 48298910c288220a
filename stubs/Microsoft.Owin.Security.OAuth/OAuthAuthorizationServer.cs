// Stand-in for Microsoft.Owin.Security.OAuth, which is not served here: the token endpoint for the password grant
// and the bearer middleware. Tokens are random strings kept in this process until they expire.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Microsoft.Owin.Security.OAuth
{
    public class OAuthAuthorizationServerOptions
    {
        public TimeSpan AccessTokenExpireTimeSpan { get; set; } = TimeSpan.FromMinutes(20);

        public bool AllowInsecureHttp { get; set; }

        public string AuthenticationType { get; set; } = "Bearer";

        public OAuthAuthorizationServerProvider Provider { get; set; }

        public PathString TokenEndpointPath { get; set; }
    }

    /// <summary>
    /// Empty in this stub: the library's options such as AccessTokenFormat and Provider do not
    /// exist here, so a configuration that sets them will not compile.
    /// </summary>
    public class OAuthBearerAuthenticationOptions
    {
    }

    public class OAuthAuthorizationServerProvider
    {
        public virtual Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            return Task.FromResult(0);
        }

        public virtual Task MatchEndpoint(OAuthMatchEndpointContext context)
        {
            return Task.FromResult(0);
        }

        public virtual Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            return Task.FromResult(0);
        }
    }

    public abstract class BaseOAuthContext
    {
        protected BaseOAuthContext(IOwinContext context, OAuthAuthorizationServerOptions options)
        {
            this.OwinContext = context;
            this.Options = options;
        }

        public string Error { get; private set; }

        public string ErrorDescription { get; private set; }

        public bool IsValidated { get; protected set; }

        public OAuthAuthorizationServerOptions Options { get; private set; }

        public IOwinContext OwinContext { get; private set; }

        public void SetError(string error, string errorDescription)
        {
            this.Error = error;
            this.ErrorDescription = errorDescription;
            this.IsValidated = false;
        }
    }

    public class OAuthMatchEndpointContext : BaseOAuthContext
    {
        public OAuthMatchEndpointContext(IOwinContext context, OAuthAuthorizationServerOptions options) : base(context, options)
        {
            this.IsTokenEndpoint = context.Request.Path.Equals(options.TokenEndpointPath);
        }

        public bool IsRequestCompleted { get; private set; }

        public bool IsTokenEndpoint { get; private set; }

        public void RequestCompleted()
        {
            this.IsRequestCompleted = true;
        }
    }

    public class OAuthValidateClientAuthenticationContext : BaseOAuthContext
    {
        public OAuthValidateClientAuthenticationContext(IOwinContext context, OAuthAuthorizationServerOptions options) : base(context, options) {}

        public void Validated()
        {
            this.IsValidated = true;
        }
    }

    public class OAuthGrantResourceOwnerCredentialsContext : BaseOAuthContext
    {
        public OAuthGrantResourceOwnerCredentialsContext(IOwinContext context, OAuthAuthorizationServerOptions options, string userName, string password) : base(context, options)
        {
            this.UserName = userName;
            this.Password = password;
        }

        public ClaimsIdentity Identity { get; private set; }

        public string Password { get; private set; }

        public string UserName { get; private set; }

        public void Validated(ClaimsIdentity identity)
        {
            this.Identity = identity;
            this.IsValidated = identity != null;
        }
    }

    internal static class AccessTokens
    {
        /// <summary>
        /// Tokens live only in this dictionary, so they end with the process and are never removed,
        /// only ignored once expired; the library instead issues protected tickets that carry the
        /// identity and expiry themselves.
        /// </summary>
        public static readonly ConcurrentDictionary<string, Tuple<ClaimsIdentity, DateTime>> Issued = new ConcurrentDictionary<string, Tuple<ClaimsIdentity, DateTime>>();
    }

    internal class OAuthAuthorizationServerMiddleware : OwinMiddleware
    {
        private readonly OAuthAuthorizationServerOptions options;

        public OAuthAuthorizationServerMiddleware(OwinMiddleware next, OAuthAuthorizationServerOptions options) : base(next)
        {
            this.options = options;
        }

        public override async Task Invoke(IOwinContext context)
        {
            var matchContext = new OAuthMatchEndpointContext(context, this.options);
            await this.options.Provider.MatchEndpoint(matchContext);
            if (matchContext.IsRequestCompleted)
            {
                return;
            }
            bool secure = this.options.AllowInsecureHttp || context.Request.Uri.Scheme == Uri.UriSchemeHttps;
            if (!matchContext.IsTokenEndpoint || context.Request.Method != "POST" || !secure)
            {
                await this.Next.Invoke(context);
                return;
            }

            var form = new StreamReader(context.Request.Body).ReadToEnd()
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Split(new[] { '=' }, 2))
                .GroupBy(x => WebUtility.UrlDecode(x[0]))
                .ToDictionary(x => x.Key, x => WebUtility.UrlDecode(x.First().ElementAtOrDefault(1) ?? string.Empty));
            string Field(string name) => form.TryGetValue(name, out var value) ? value : null;

            var clientContext = new OAuthValidateClientAuthenticationContext(context, this.options);
            await this.options.Provider.ValidateClientAuthentication(clientContext);
            if (!clientContext.IsValidated)
            {
                this.Write(context, 400, new { error = clientContext.Error ?? "invalid_client", error_description = clientContext.ErrorDescription });
                return;
            }
            // Only the password grant is served; client_credentials, refresh_token,
            // authorization_code and other grants, which the library hands to matching provider
            // methods, all get unsupported_grant_type here.
            if (Field("grant_type") != "password")
            {
                this.Write(context, 400, new { error = "unsupported_grant_type" });
                return;
            }

            var grantContext = new OAuthGrantResourceOwnerCredentialsContext(context, this.options, Field("username"), Field("password"));
            await this.options.Provider.GrantResourceOwnerCredentials(grantContext);
            if (!grantContext.IsValidated)
            {
                this.Write(context, 400, new { error = grantContext.Error ?? "invalid_grant", error_description = grantContext.ErrorDescription });
                return;
            }

            string token = Convert.ToBase64String(Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray());
            AccessTokens.Issued[token] = Tuple.Create(grantContext.Identity, DateTime.UtcNow + this.options.AccessTokenExpireTimeSpan);
            this.Write(context, 200, new { access_token = token, token_type = "bearer", expires_in = (long)this.options.AccessTokenExpireTimeSpan.TotalSeconds });
        }

        private void Write(IOwinContext context, int statusCode, object content)
        {
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(content, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            context.Response.StatusCode = statusCode;
            context.Response.Headers["Content-Type"] = new[] { "application/json;charset=UTF-8" };
            context.Response.Headers["Cache-Control"] = new[] { "no-cache" };
            context.Response.Body.Write(body, 0, body.Length);
        }
    }

    internal class OAuthBearerAuthenticationMiddleware : OwinMiddleware
    {
        public OAuthBearerAuthenticationMiddleware(OwinMiddleware next, OAuthBearerAuthenticationOptions options) : base(next) {}

        /// <summary>
        /// The options are ignored: a token is accepted only if this process issued it and it has
        /// not expired, and nothing is added to a 401 answer, whereas the library checks protected
        /// tickets and sends a WWW-Authenticate Bearer challenge.
        /// </summary>
        public override Task Invoke(IOwinContext context)
        {
            if (context.Request.Headers.TryGetValue("Authorization", out var values))
            {
                string header = values.FirstOrDefault() ?? string.Empty;
                if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                    && AccessTokens.Issued.TryGetValue(header.Substring(7).Trim(), out var ticket)
                    && ticket.Item2 > DateTime.UtcNow)
                {
                    context.Request.User = new ClaimsPrincipal(ticket.Item1);
                }
            }
            return this.Next.Invoke(context);
        }
    }
}

namespace Owin
{
    using Microsoft.Owin.Security.OAuth;

    public static class OAuthAuthorizationServerExtensions
    {
        public static IAppBuilder UseOAuthAuthorizationServer(this IAppBuilder app, OAuthAuthorizationServerOptions options)
        {
            return app.Use(typeof(OAuthAuthorizationServerMiddleware), options);
        }

        public static IAppBuilder UseOAuthBearerAuthentication(this IAppBuilder app, OAuthBearerAuthenticationOptions options)
        {
            return app.Use(typeof(OAuthBearerAuthenticationMiddleware), options);
        }
    }
}
