/*
 * Builds one NHibernate session factory for MySQL on first use and keeps the session opened by
 * OpenSession in an AsyncLocal slot, so it flows with the current async call chain. Callers open a
 * session first; the other helpers read that same slot and report null or false when nothing was
 * opened.
 */
using System.Reflection;
using System.Threading;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;

namespace ThriftToWebService.Database.NHibernate
{
    public class NHibernateSessionFactory
    {
        private static readonly AsyncLocal<ISession> session = new AsyncLocal<ISession>();
        private static ISessionFactory sessionFactory;

        private static void InitializeSessionFactory()
        {
            sessionFactory = Fluently.Configure()
                .Database(MySQLConfiguration.Standard.ConnectionString(x => x.FromConnectionStringWithKey("ConnectionStringMySQL")))
                .Mappings(m => m.FluentMappings.AddFromAssembly(Assembly.GetExecutingAssembly()))
                .CurrentSessionContext("async_local")
                .ExposeConfiguration(cfg => new global::NHibernate.Tool.hbm2ddl.SchemaUpdate(cfg).Execute(false, true))
                .BuildSessionFactory();
        }

        public static ISessionFactory SessionFactory
        {
            get
            {
                if (sessionFactory == null)
                {
                    InitializeSessionFactory();
                }

                return sessionFactory;
            }
        }

        public static ISession GetCurrentSession()
        {
            return session.Value;
        }

        public static ISession OpenSession()
        {
            return session.Value = SessionFactory.OpenSession();
        }

        public static bool SessionInTransaction()
        {
            // Yields false when there is no session, no transaction or an inactive one.
            return (session.Value?.Transaction?.IsActive).GetValueOrDefault(false);
        }

        public static bool SessionIsOpen()
        {
            return session.Value?.IsOpen  ?? false ;
        }
    }
}
