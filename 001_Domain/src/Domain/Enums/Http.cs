/*
 * Defines the HTTP verbs a generated method can use and maps each one to the attribute name
 * written into generated controller code.
 */
using System.ComponentModel;

namespace ThriftToWebService.Domain.Enums
{
    public class Http
    {
        public enum HttpMethod
        {
            [Description("")]
            None,
            [Description("Get")]
            Get,
            [Description("Post")]
            Post,
            [Description("Put")]
            Put,
            [Description("Delete")]
            Delete
        }

        /// <summary>
        /// Get, Post, Put and Delete map to "HttpGet", "HttpPost", "HttpPut" and "HttpDelete"; None
        /// and any other value give "NonAction".
        /// </summary>
        public static string FormatWebApiHeader(HttpMethod method)
        {
            switch (method)
            {
                case HttpMethod.Get:
                    return "HttpGet";
                case HttpMethod.Post:
                    return "HttpPost";
                case HttpMethod.Put:
                    return "HttpPut";
                case HttpMethod.Delete:
                    return "HttpDelete";
                default:
                    return "NonAction";
            }
        }
    }
}
