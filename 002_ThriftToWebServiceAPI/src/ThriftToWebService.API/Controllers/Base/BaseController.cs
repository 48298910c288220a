/*
 * Serves as the base for authorized, CORS-enabled API controllers: it wraps results in a shared
 * envelope and resolves the signed-in user from the email claim set when the token was issued.
 */
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Security.Claims;
using System.Web.Http;
using System.Web.Http.Cors;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;
using ThriftToWebService.Services.Factory;

namespace ThriftToWebService.API.Controllers.Base
{
    [Authorize]
    [EnableCors(origins: "*", headers: "*", methods: "*", SupportsCredentials = true)]
    public class BaseController : ApiController
    {
        private IUserBO<User> userBO;

        public BaseController()
        {
            userBO = BusinessFactory.GetInstanceOfUserBO();
        }

        /// <summary>
        /// Example: Return(HttpStatusCode.NotFound) gives { HttpCode = 404, Success = false,
        /// Content = null }; Success is true only for 200.
        /// </summary>
        protected IHttpActionResult Return(HttpStatusCode httpStatus, object content = null)
            => Content(httpStatus, new { HttpCode = System.Convert.ToInt32(httpStatus), Success = (httpStatus == HttpStatusCode.OK), Content = content });

        protected async Task<User> GetUserAsync()
        {
            var userEmail = (RequestContext.Principal as ClaimsPrincipal).Claims
                                                                         .Where(x => x.Type == ClaimTypes.Email)
                                                                         .FirstOrDefault();

            // With no email claim or a blank value, this returns null without calling the business
            // object.
            if (!string.IsNullOrWhiteSpace(userEmail?.Value))
                return await userBO.GetByEmailAsync(userEmail?.Value);

            return null;
        }

        protected async Task<bool> IsOwnerAsync(Organization organization)
        {
            var user = await GetUserAsync();
            // Gives false when no user resolves; the organization and its Owner must be non-null.
            return user != null && organization.Owner.Id == user.Id;
        }
    }
}
