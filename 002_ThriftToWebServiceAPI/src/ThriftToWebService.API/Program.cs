/*
 * Starts the API as a self-hosted OWIN web app at the ApiUrl setting, configured by Startup, after
 * first touching the NHibernate session factory, then keeps the console process alive while it
 * serves.
 */
using System;
using System.Threading;
using Microsoft.Owin.Hosting;
using ThriftToWebService.Database.NHibernate;
using ThriftToWebService.Services.Util;

namespace ThriftToWebService.API
{
    public static class Program
    {
        public static IDisposable Start()
        {
            _ = NHibernateSessionFactory.SessionFactory;
            return WebApp.Start<Startup>(WebConfigHelper.GetSetting("ApiUrl"));
        }

        public static void Main(string[] args)
        {
            using (Start())
            {
                Console.WriteLine($"ThriftToWebService API listening on {WebConfigHelper.GetSetting("ApiUrl")}. Ctrl+C stops it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
