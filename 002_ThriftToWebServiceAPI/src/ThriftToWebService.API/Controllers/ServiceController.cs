/*
 * Reads services by code or id, and creates or updates services for organizations the caller owns.
 * Post chooses between update and create from the view model's Id and ties the service to its
 * owning organization. It then checks ownership through IsOwnerAsync on that organization, saves
 * the service and echoes it back as a ServiceOnGetVM. The reads check no ownership, and any
 * exception becomes an empty 500.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using ThriftToWebService.API.Controllers.Base;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;
using ThriftToWebService.Domain.DTOs.ViewModels.ServiceVMs;
using ThriftToWebService.Services.Factory;

namespace ThriftToWebService.API.Controllers
{
    [RoutePrefix("api/service")]
    public class ServiceController : BaseController
    {
        private IOrganizationBO<Organization> organizationBO;
        private IServiceBO<Service> serviceBO;

        public ServiceController()
            : base()
        {
            organizationBO = BusinessFactory.GetInstanceOfOrganizationBO();
            serviceBO = BusinessFactory.GetInstanceOfServiceBO();
        }

        [Route("")]
        public async Task<IHttpActionResult> Get(string code)
        {
            try
            {
                var service = await serviceBO.GetByCodeAsync(code);

                if (service == null)
                {
                    return Return(HttpStatusCode.NotFound, "Service not found.");
                }

                ServiceOnGetVM serviceVM = new ServiceOnGetVM(service);
                return Return(HttpStatusCode.OK, serviceVM);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }

        [Route("{id:long}")]
        public async Task<IHttpActionResult> Get(long id)
        {
            try
            {
                var service = await serviceBO.GetByIdAsync(id);

                if (service == null)
                {
                    return Return(HttpStatusCode.NotFound, "Service not found.");
                }

                ServiceOnGetVM serviceVM = new ServiceOnGetVM(service);
                return Return(HttpStatusCode.OK, serviceVM);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }

        [Route("")]
        public async Task<IHttpActionResult> Post(ServiceOnPostVM serviceVM)
        {
            try
            {
                Service service = null;
                if (serviceVM.Id > 0)
                {
                    service = await serviceBO.GetByIdAsync(serviceVM.Id);

                    if (service == null)
                    {
                        return Return(HttpStatusCode.NotFound, "Service not found.");
                    }
                    // On update, the posted organization must match the stored owner's Id, so this
                    // action cannot move a service to another organization. A null Organization is
                    // rejected here with 400.
                    if (serviceVM.Organization == null || serviceVM.Organization.Id != service.Owner.Id)
                    {
                        return Return(HttpStatusCode.BadRequest, "Invalid organization.");
                    }
                }
                if (service == null)
                {
                    service = new Service();
                }
                // Only a new service reaches this lookup, because a loaded one already had its
                // Owner.Id read above. A new request without Organization throws here and ends in
                // the 500 branch.
                if (service.Owner == null)
                {
                    service.Owner = await organizationBO.GetByIdAsync(serviceVM.Organization.Id);
                    if (service.Owner == null)
                    {
                        return Return(HttpStatusCode.NotFound, "Organization not found.");
                    }
                }
                // The ownership check runs after the owner is resolved, so it covers both new and
                // existing services.
                if (!await IsOwnerAsync(service.Owner))
                {
                    return Return(HttpStatusCode.Forbidden, "Organization belongs to another user.");
                }

                service.UpdateInfo(serviceVM);
                await serviceBO.SaveAsync(service);

                ServiceOnGetVM serviceToReturn = new ServiceOnGetVM(service);
                return Return(HttpStatusCode.OK, serviceToReturn);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }
    }
}
