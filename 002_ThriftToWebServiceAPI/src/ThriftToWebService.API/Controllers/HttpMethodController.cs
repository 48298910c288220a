/*
 * Returns the members of the HttpMethod enum as a list of id and value pairs built by EnumHelper,
 * or an empty 500 if building the list throws.
 */
using System;
using System.Net;
using System.Web.Http;
using ThriftToWebService.API.Controllers.Base;
using static ThriftToWebService.Domain.Enums.Http;
using ThriftToWebService.Services.Util;

namespace ThriftToWebService.API.Controllers
{
    [RoutePrefix("api/httpmethod")]
    public class HttpMethodController : BaseController
    {
        [Route("")]
        public IHttpActionResult Get()
        {
            try
            {
                var httpMethods = EnumHelper.GetAsIdValueList<HttpMethod>(true);

                return Return(HttpStatusCode.OK, httpMethods);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }
    }
}
