/*
 * Returns the LanguageFromThrift members, the type the download endpoint takes for language, as id
 * and value pairs from EnumHelper. It passes false where HttpMethodController passes true, and any
 * exception gives 500.
 */
using System;
using System.Net;
using System.Web.Http;
using ThriftToWebService.API.Controllers.Base;
using static ThriftToWebService.Domain.Enums.Language;
using ThriftToWebService.Services.Util;

namespace ThriftToWebService.API.Controllers
{
    [RoutePrefix("api/language")]
    public class LanguageController : BaseController
    {
        [Route("")]
        public IHttpActionResult Get()
        {
            try
            {
                var languages = EnumHelper.GetAsIdValueList<LanguageFromThrift>(false);

                return Return(HttpStatusCode.OK, languages);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }
    }
}
