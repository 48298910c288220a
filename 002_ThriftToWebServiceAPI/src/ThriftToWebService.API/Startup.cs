/*
 * Builds the OWIN pipeline for the Web API, with attribute-routed, CORS-enabled controllers that
 * answer in JSON only. Requests pass first through NHibernate middleware, then OAuth token issuing
 * and bearer authentication, and only then reach the controllers.
 */
using System.Web.Http;
using System.Web.Http.Cors;
using Microsoft.Owin;
using Microsoft.Owin.Security.OAuth;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Owin;
using ThriftToWebService.API.Config;
using ThriftToWebService.Services.Factory;

namespace ThriftToWebService.API
{
    public class Startup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            HttpConfiguration httpConfiguration = new HttpConfiguration();
            httpConfiguration.EnableCors();
            httpConfiguration.MapHttpAttributeRoutes();

            // Removing the XML formatter leaves JSON as the only response format. Reference loops
            // are skipped instead of throwing, and property names are camel-cased.
            httpConfiguration.Formatters.Remove(httpConfiguration.Formatters.XmlFormatter);
            httpConfiguration.Formatters.JsonFormatter.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            httpConfiguration.Formatters.JsonFormatter.SerializerSettings.PreserveReferencesHandling = PreserveReferencesHandling.None;
            httpConfiguration.Formatters.JsonFormatter.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            // OWIN middleware runs in registration order, so the NHibernate and OAuth stages
            // handle each request before UseWebApi, which is registered last.
            ConfigurationNHibernate(appBuilder);
            ConfigurationOAuth(appBuilder);

            appBuilder.UseWebApi(httpConfiguration);
        }

        public void ConfigurationNHibernate(IAppBuilder appBuilder)
        {
            appBuilder.Use<NHibernateMiddleware>();
        }

        public void ConfigurationOAuth(IAppBuilder appBuilder)
        {
            // Tokens are issued at /api/authentication/token, over plain HTTP as well, and live
            // two days (TimeSpan of 2 days, 0 hours, 0 minutes, 0 seconds). AuthenticationServer
            // is built with the user business object.
            var options = new OAuthAuthorizationServerOptions
            {
                AllowInsecureHttp = true,
                TokenEndpointPath = new PathString("/api/authentication/token"),
                AccessTokenExpireTimeSpan = new System.TimeSpan(2, 0, 0, 0),
                Provider = new AuthenticationServer(BusinessFactory.GetInstanceOfUserBO())
            };
            appBuilder.UseOAuthAuthorizationServer(options);
            // The bearer middleware reads the access tokens on incoming requests, using default
            // options.
            appBuilder.UseOAuthBearerAuthentication(new OAuthBearerAuthenticationOptions());
        }
    }
}
