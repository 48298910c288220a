/*
 * Lets a client ping, start or stop the generated-API side server through one GET endpoint,
 * choosing the action by a command value from the query string. The server object comes from
 * ServicesFactory in the constructor, and the reply is a plain status message. Any CommandType
 * other than Ping, Start or Stop gives 400, and any exception gives 500.
 */
using System;
using System.Net;
using System.Web.Http;
using ThriftToWebService.API.Controllers.Base;
using ThriftToWebService.Contracts;
using static ThriftToWebService.Domain.Enums.SideServer;
using ThriftToWebService.Services.Factory;

namespace ThriftToWebService.API.Controllers
{
    [RoutePrefix("api/generatedapi")]
    public class GeneratedApiController : BaseController
    {
        private ISideServer generatedApiServer;

        public GeneratedApiController()
            : base()
        {
            generatedApiServer = ServicesFactory.GetInstanceOfGeneratedApiServer();
        }

        [Route("")]
        public IHttpActionResult Get(CommandType command)
        {
            try
            {
                string msg = "";
                switch (command)
                {
                    case CommandType.Ping:
                        // The negative message is set first and replaced only when Ping returns
                        // true, so a failed ping answers 200 with this text.
                        msg = "No server alive.";
                        if (generatedApiServer.Ping())
                        {
                            msg = $"Server running on {generatedApiServer.GetURL()}.";
                        }
                        break;
                    case CommandType.Start:
                        generatedApiServer.Start();
                        // The URL is read only after Start has returned.
                        msg = $"Server started on {generatedApiServer.GetURL()}.";
                        break;
                    case CommandType.Stop:
                        generatedApiServer.Stop();
                        msg = "Server stopped.";
                        break;
                    // Reached by any CommandType value other than Ping, Start or Stop.
                    default:
                        return Return(HttpStatusCode.BadRequest, "Invalid command.");
                }

                return Return(HttpStatusCode.OK, msg);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }
    }
}
