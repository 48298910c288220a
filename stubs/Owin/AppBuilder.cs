// Stand-in for the Owin package (IAppBuilder), which is not served here: a pipeline of OwinMiddleware, built in the order of Use.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Owin;

namespace Owin
{
    public interface IAppBuilder
    {
        IAppBuilder Use(object middleware, params object[] args);
    }

    internal class AppBuilder : IAppBuilder
    {
        private readonly List<Tuple<Type, object[]>> middlewares = new List<Tuple<Type, object[]>>();

        public IAppBuilder Use(object middleware, params object[] args)
        {
            // This stub takes only a Type, so a delegate or an instance given as middleware throws
            // InvalidCastException, unlike Owin, which accepts those too.
            this.middlewares.Add(Tuple.Create((Type)middleware, args));
            return this;
        }

        public OwinMiddleware Build()
        {
            OwinMiddleware next = new NotFoundMiddleware();
            foreach (var middleware in Enumerable.Reverse(this.middlewares))
            {
                next = (OwinMiddleware)Activator.CreateInstance(middleware.Item1, new object[] { next }.Concat(middleware.Item2).ToArray());
            }
            return next;
        }

        private class NotFoundMiddleware : OwinMiddleware
        {
            public NotFoundMiddleware() : base(null) {}

            public override System.Threading.Tasks.Task Invoke(IOwinContext context)
            {
                context.Response.StatusCode = 404;
                return System.Threading.Tasks.Task.FromResult(0);
            }
        }
    }

    public static class AppBuilderUseExtensions
    {
        public static IAppBuilder Use<T>(this IAppBuilder app, params object[] args) where T : OwinMiddleware
        {
            return app.Use(typeof(T), args);
        }
    }
}
