/*
 * Hosts the generated Web API controllers in a second OWIN web app, apart from the main API. Start
 * loads the DLLs found directly in GeneratedApiFolder, and Web API looks for controllers only in
 * those assemblies, routes them only by their route attributes and answers in JSON. Stop disposes
 * the host, and a later Start scans the folder again, so a DLL written after Start is served only
 * after a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using Microsoft.Owin.Hosting;
using Owin;
using ThriftToWebService.Contracts;
using ThriftToWebService.Services.Util;

namespace ThriftToWebService.Services
{
    // Serves, at GeneratedApiUrl, the controllers of every DLL that ThriftInterfaceResolver.UpdateService wrote.
    public class GeneratedApiServer : ISideServer
    {
        /// <summary>
        /// The running host; null while stopped, which is what lets Start run.
        /// </summary>
        private IDisposable server;

        public string GetURL()
        {
            return WebConfigHelper.GetSetting("GeneratedApiUrl");
        }

        public bool Ping()
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
                {
                    // Any HTTP answer, even 404 or 500, counts as alive; only a failed connection
                    // or the 5-second timeout gives false.
                    client.GetAsync(this.GetURL()).Wait();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Start()
        {
            if (this.server != null)
            {
                return;
            }
            string folder = WebConfigHelper.GetFolderSetting("GeneratedApiFolder");
            // Creates the folder on first use so GetFiles does not throw when it is missing.
            Directory.CreateDirectory(folder);
            var assemblies = Directory.GetFiles(folder, "*.dll").Select(x => Assembly.LoadFrom(x)).ToList();
            this.server = WebApp.Start(this.GetURL(), app =>
            {
                var configuration = new HttpConfiguration();
                // Replacing the resolver keeps the host's own assemblies out of controller
                // discovery.
                configuration.Services.Replace(typeof(IAssembliesResolver), new GeneratedAssemblies(assemblies));
                configuration.MapHttpAttributeRoutes();
                configuration.Formatters.Remove(configuration.Formatters.XmlFormatter);
                app.UseWebApi(configuration);
            });
        }

        public void Stop()
        {
            this.server?.Dispose();
            this.server = null;
        }

        private class GeneratedAssemblies : IAssembliesResolver
        {
            private readonly ICollection<Assembly> assemblies;

            public GeneratedAssemblies(ICollection<Assembly> assemblies)
            {
                this.assemblies = assemblies;
            }

            public ICollection<Assembly> GetAssemblies()
            {
                return this.assemblies;
            }
        }
    }
}
