/*
 * Acts as the OWIN OAuth authorization server provider for password grants. It checks the
 * submitted user name and password through the user business object and, on success, issues a
 * token whose identity carries the user's email claim. BaseController later reads that claim back
 * to find the user. It also answers CORS preflight requests to the token endpoint itself.
 */
using System;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Owin.Security.OAuth;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;

namespace ThriftToWebService.API.Config
{
    public class AuthenticationServer : OAuthAuthorizationServerProvider
    {
        private IUserBO<User> userBO;

        public AuthenticationServer(IUserBO<User> userBO)
        {
            this.userBO = userBO;
        }

        public override async Task GrantResourceOwnerCredentials(OAuthGrantResourceOwnerCredentialsContext context)
        {
            context.OwinContext.Response.Headers.Add("Access-Control-Allow-Origin", new[] { "*" });
            // A null result means the credentials did not match; any exception thrown here escapes
            // the provider.
            var user = await userBO.AuthenticateAsync(context.UserName, context.Password);

            if (user == null)
            {
                // Returning without calling Validated means no token is issued for this request.
                context.SetError("invalid_grant", "Invalid user/password!");
                return;
            }

            var userIdentity = new ClaimsIdentity(context.Options.AuthenticationType);
            // Email is the only claim added, so it is the sole key later requests can use to find
            // the user.
            userIdentity.AddClaim(new Claim(ClaimTypes.Email, user.Email));
            Thread.CurrentPrincipal = new GenericPrincipal(userIdentity, new[] { "" });
            context.Validated(userIdentity);
        }

        public override Task MatchEndpoint(OAuthMatchEndpointContext context)
        {
            // The preflight is completed here and never reaches token handling; every other
            // request falls through to the base matching.
            if (context.OwinContext.Request.Method == "OPTIONS" && context.IsTokenEndpoint)
            {
                context.OwinContext.Response.Headers.Add("Access-Control-Allow-Methods", new[] { "POST" });
                context.OwinContext.Response.Headers.Add("Access-Control-Allow-Headers", new[] { "accept", "authorization", "content-type" });
                context.OwinContext.Response.Headers.Add("Access-Control-Allow-Origin", new[] { "*" });
                context.OwinContext.Response.StatusCode = 200;
                context.RequestCompleted();
                return Task.FromResult<object>(null);
            }

            return base.MatchEndpoint(context);
        }

        public override async Task ValidateClientAuthentication(OAuthValidateClientAuthenticationContext context)
        {
            // Validating the client here is what lets the pipeline go on to
            // GrantResourceOwnerCredentials; no client id or secret is read.
            context.Validated();
            await Task.FromResult(0);
        }
    }
}
