/*
 * Serves user endpoints under api/user, one looking a user up by email and one listing a user's
 * organizations. Both wrap their data, or a 500 on any exception, in the inherited Return
 * envelope.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using ThriftToWebService.API.Controllers.Base;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;
using ThriftToWebService.Domain.DTOs.ViewModels.UserVMs;
using ThriftToWebService.Domain.DTOs.ViewModels.OrganizationVMs;
using ThriftToWebService.Services.Factory;

namespace ThriftToWebService.API.Controllers
{
    [RoutePrefix("api/user")]
    public class UserController : BaseController
    {
        private IOrganizationBO<Organization> organizationBO;
        private IUserBO<User> userBO;

        public UserController()
        {
            organizationBO = BusinessFactory.GetInstanceOfOrganizationBO();
            userBO = BusinessFactory.GetInstanceOfUserBO();
        }

        /// <summary>
        /// This is GET api/user?email=...; whatever GetByEmailAsync returns, null included, is
        /// passed to UserOnGetVM unchanged.
        /// </summary>
        [Route("")]
        public async Task<IHttpActionResult> Get(string email)
        {
            try
            {
                var user = new UserOnGetVM(await userBO.GetByEmailAsync(email));
                return Return(System.Net.HttpStatusCode.OK, user);
            }
            catch (Exception)
            {
                // Any exception, including one from the view model constructor, becomes a 500
                // envelope with no content.
                return Return(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The long constraint limits this route to numeric ids, so it stays apart from the
        /// query-string lookup on the empty route.
        /// </summary>
        [Route("{id:long}/organizations")]
        public async Task<IHttpActionResult> Get(long id)
        {
            try
            {
                // ToList runs the projection before Return, so mapping errors are caught by the
                // catch below rather than during serialization.
                var organizations = (await organizationBO.GetOrganizationsByIdUserAsync(id))
                                                         .Select(x => new OrganizationOnGetVM(x, false))
                                                         .ToList();

                return Return(System.Net.HttpStatusCode.OK, organizations);
            }
            catch (Exception)
            {
                return Return(System.Net.HttpStatusCode.InternalServerError);
            }
        }
    }
}
