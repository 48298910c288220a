/*
 * Pings, starts or stops the example Thrift side server through one GET endpoint, selected by the
 * command query value, and reports the outcome as a text message. The server object comes from
 * ServicesFactory in the constructor. Commands other than Ping, Start and Stop give 400, and
 * exceptions give 500.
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
    [RoutePrefix("api/thriftserverexample")]
    public class ThriftServerExampleController : BaseController
    {
        private ISideServer thriftServerExample;

        public ThriftServerExampleController()
            : base()
        {
            thriftServerExample = ServicesFactory.GetInstanceOfThriftServerExample();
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
                        // This default reply is replaced by the server URL only when Ping returns
                        // true, so a failed ping still answers 200.
                        msg = "No server alive.";
                        if (thriftServerExample.Ping())
                        {
                            msg = $"Server running on {thriftServerExample.GetURL()}.";
                        }
                        break;
                    case CommandType.Start:
                        // GetURL is called only after Start has returned, and the stop message
                        // carries no URL.
                        thriftServerExample.Start();
                        msg = $"Server started on {thriftServerExample.GetURL()}.";
                        break;
                    case CommandType.Stop:
                        thriftServerExample.Stop();
                        msg = "Server stopped.";
                        break;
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
