/*
 * Scopes an NHibernate session to each OWIN request: binds a session if none is bound, runs the
 * rest of the pipeline, then unbinds and disposes it.
 */
using System;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Context;
using Microsoft.Owin;
using ThriftToWebService.Database.NHibernate;

namespace ThriftToWebService.API.Config
{
    public sealed class NHibernateMiddleware : OwinMiddleware
    {
        public NHibernateMiddleware(OwinMiddleware next) : base(next) {}

        public override async Task Invoke(IOwinContext context)
        {
            try
            {
                // The HasBind check keeps a session that is already bound instead of opening a
                // second one.
                if (!CurrentSessionContext.HasBind(NHibernateSessionFactory.SessionFactory))
                {
                    CurrentSessionContext.Bind(NHibernateSessionFactory.OpenSession());
                }
            }
            catch (Exception)
            {
                throw;
            }

            await Next.Invoke(context);
            ISession currentSession = CurrentSessionContext.Unbind(NHibernateSessionFactory.SessionFactory);
            currentSession?.Dispose();
        }
    }
}
