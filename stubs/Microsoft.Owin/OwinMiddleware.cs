// Stand-in for Microsoft.Owin (OwinMiddleware, IOwinContext, PathString), which is not served here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.Owin
{
    public abstract class OwinMiddleware
    {
        protected OwinMiddleware(OwinMiddleware next)
        {
            this.Next = next;
        }

        protected OwinMiddleware Next { get; private set; }

        public abstract Task Invoke(IOwinContext context);
    }

    public interface IOwinContext
    {
        OwinRequest Request { get; }

        OwinResponse Response { get; }
    }

    public class OwinContext : IOwinContext
    {
        public OwinRequest Request { get; } = new OwinRequest();

        public OwinResponse Response { get; } = new OwinResponse();
    }

    public class OwinRequest
    {
        public Stream Body { get; set; }

        public IDictionary<string, string[]> Headers { get; } = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public string Method { get; set; }

        public PathString Path { get { return new PathString(this.Uri.AbsolutePath); } }

        public Uri Uri { get; set; }

        public ClaimsPrincipal User { get; set; }
    }

    public class OwinResponse
    {
        public Stream Body { get; } = new MemoryStream();

        public IDictionary<string, string[]> Headers { get; } = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        public int StatusCode { get; set; } = 200;
    }

    public struct PathString
    {
        public PathString(string value)
        {
            this.Value = value;
        }

        public string Value { get; private set; }

        public bool Equals(PathString other)
        {
            // Trailing slashes are trimmed before the case-insensitive compare, so "/api/" equals
            // "/api" in this stub, unlike Microsoft.Owin, which compares the two values as they
            // stand.
            return string.Equals(this.Value?.TrimEnd('/'), other.Value?.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
        }
    }
}
