/*
 * Runs a two-step build of a service's Thrift definition, then lets the caller read the last build
 * back. A POST builds the interface with the version raised by one and returns the configured
 * generated-API URL with the build details. A POST to confirm records the build's GUID on the
 * service, and a GET returns the build stored under that GUID. Every action first loads the
 * service through the service business object and answers 404 when it, its Thrift file or the
 * needed field is missing. Build and confirm also require IsOwnerAsync to accept the service's
 * Owner, and any exception becomes an empty 500.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using ThriftToWebService.API.Controllers.Base;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;
using ThriftToWebService.Domain.DTOs.ThriftGeneration;
using ThriftToWebService.Domain.DTOs.ViewModels.BuildVMs;
using ThriftToWebService.Services.Factory;
using ThriftToWebService.Services.Util;

namespace ThriftToWebService.API.Controllers
{
    [RoutePrefix("api/build")]
    public class BuildController : BaseController
    {
        private IServiceBO<Service> serviceBO;
        private IThriftInterfaceResolver thriftInterfaceResolver;

        public BuildController()
            : base()
        {
            serviceBO = BusinessFactory.GetInstanceOfServiceBO();
            thriftInterfaceResolver = ServicesFactory.GetInstanceOfThriftInterfaceResolver();
        }

        [Route("{id:long}")]
        public async Task<IHttpActionResult> Post(long id)
        {
            try
            {
                var service = await serviceBO.GetByIdAsync(id);

                if (service == null || service.ThriftFile == null || string.IsNullOrWhiteSpace(service.ThriftFile.Content))
                {
                    return Return(HttpStatusCode.NotFound, "Service not found.");
                }
                if (!await IsOwnerAsync(service.Owner))
                {
                    return Return(HttpStatusCode.Forbidden, "Service belongs to another user.");
                }

                ServiceDTO serviceDTO = new ServiceDTO(service);
                // The increment is made on the DTO only. A stored CurrentVersion of 3 is built as
                // version 4, while the Service entity is neither changed nor saved here.
                serviceDTO.CurrentVersion += 1;
                // Build's result is not read. The view model below is formed from the same DTO, so
                // it reports whatever that DTO holds after Build.
                thriftInterfaceResolver.Build(serviceDTO, service.ThriftFile.Content);                

                // The GeneratedApiUrl setting from web config is paired with the DTO, so the
                // response carries the configured base URL together with the build details.
                var buildedServiceVM = new BuildedServiceVM(WebConfigHelper.GetSetting("GeneratedApiUrl"), serviceDTO);
                return Return(HttpStatusCode.OK, buildedServiceVM);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }

        [Route("{id:long}/confirm")]
        public async Task<IHttpActionResult> Post(long id, BuildedServiceConfirmationVM confirmationVM)
        {
            try
            {
                var service = await serviceBO.GetByIdAsync(id);

                if (service == null || service.ThriftFile == null || string.IsNullOrWhiteSpace(service.ThriftFile.Content))
                {
                    return Return(HttpStatusCode.NotFound, "Service not found.");
                }
                if (!await IsOwnerAsync(service.Owner))
                {
                    return Return(HttpStatusCode.Forbidden, "Service belongs to another user.");
                }

                // Ownership is checked before the body is validated, so a bad body on another
                // user's service gets 403, not 400.
                if (confirmationVM == null)
                {
                    return Return(HttpStatusCode.BadRequest, "Invalid confirmation object.");
                }
                if (string.IsNullOrWhiteSpace(confirmationVM.Guid))
                {
                    return Return(HttpStatusCode.BadRequest, "Invalid service builded GUID.");
                }

                service.SetForUpdate(confirmationVM.Guid);
                // The save is started but not awaited yet, so it overlaps with UpdateService.
                // Awaiting it afterwards lets a save failure reach the catch as a 500.
                Task saveFileInformation = serviceBO.SaveAsync(service);
                thriftInterfaceResolver.UpdateService(confirmationVM);
                await saveFileInformation;

                return Return(HttpStatusCode.OK, null);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }

        [Route("{id:long}/last")]
        public async Task<IHttpActionResult> Get(long id)
        {
            try
            {
                var service = await serviceBO.GetByIdAsync(id);

                // This read action checks neither ownership nor Thrift content; it only needs the
                // GUID stored by an earlier confirm.
                if (service == null || service.ThriftFile == null || string.IsNullOrWhiteSpace(service.ThriftFile.BuildedFilesGUID))
                {
                    return Return(HttpStatusCode.NotFound, "Service not found.");
                }

                // A stored GUID whose build output cannot be found yields a null DTO, which is
                // answered with its own 404 below.
                ServiceDTO serviceDTO = thriftInterfaceResolver.GetService(service.ThriftFile.BuildedFilesGUID);

                if (serviceDTO == null)
                {
                    return Return(HttpStatusCode.NotFound, "Service builded file not found.");
                }

                var buildedServiceVM = new BuildedServiceVM(WebConfigHelper.GetSetting("GeneratedApiUrl"), serviceDTO);
                return Return(HttpStatusCode.OK, buildedServiceVM);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }
    }
}
