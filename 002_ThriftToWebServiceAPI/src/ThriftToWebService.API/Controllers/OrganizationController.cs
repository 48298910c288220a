/*
 * Reads, creates and updates organizations, and links them to services as clients. Organizations
 * and services are fetched through their business objects. A ServiceClient pairing the two records
 * that an organization has joined a service, and both the joined check and the join action look
 * that pair up by the two ids. The write actions require IsOwnerAsync to accept the organization,
 * while the two GET actions check no ownership. Every action turns an exception into an empty 500.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using ThriftToWebService.API.Controllers.Base;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;
using ThriftToWebService.Domain.DTOs.ViewModels.OrganizationVMs;
using ThriftToWebService.Services.Factory;

namespace ThriftToWebService.API.Controllers
{
    [RoutePrefix("api/organization")]
    public class OrganizationController : BaseController
    {
        private IOrganizationBO<Organization> organizationBO;
        private IServiceBO<Service> serviceBO;
        private IServiceClientBO<ServiceClient> serviceClientBO;

        public OrganizationController()
            : base()
        {
            organizationBO = BusinessFactory.GetInstanceOfOrganizationBO();
            serviceBO = BusinessFactory.GetInstanceOfServiceBO();
            serviceClientBO = BusinessFactory.GetInstanceOfServiceClientBO();
        }

        [Route("{id:long}")]
        public async Task<IHttpActionResult> Get(long id)
        {
            try
            {
                var organization = await organizationBO.GetByIdAsync(id);

                if (organization == null)
                {
                    return Return(HttpStatusCode.NotFound, "Organization not found.");
                }

                OrganizationOnGetVM organizationVM = new OrganizationOnGetVM(organization, true);

                return Return(HttpStatusCode.OK, organizationVM);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }

        [Route("{id:long}/joined/{idService:long}")]
        public async Task<IHttpActionResult> Get(long id, long idService)
        {
            try
            {
                var organization = await organizationBO.GetByIdAsync(id);
                // Both lookups run before either is checked, so when both ids are unknown the
                // organization's 404 is the one returned.
                var service = await serviceBO.GetByIdAsync(idService);

                if (organization == null)
                {
                    return Return(HttpStatusCode.NotFound, "Organization not found.");
                }
                if (service == null)
                {
                    return Return(HttpStatusCode.NotFound, "Service not found.");
                }

                ServiceClient serviceClient = await serviceClientBO.GetByOrganizationAndServiceAsync(id, idService);

                // Only existence is reported: true when a link exists for the pair, false
                // otherwise. The link itself is never returned.
                return Return(HttpStatusCode.OK, serviceClient != null);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }

        [Route("")]
        public async Task<IHttpActionResult> Post(OrganizationOnPostVM organizationVM)
        {
            try
            {
                Organization organization = null;
                // An Id above zero means update, so the organization must exist and pass the
                // ownership check. An Id of zero or below falls through to a new Organization.
                if (organizationVM.Id > 0)
                {
                    organization = await organizationBO.GetByIdAsync(organizationVM.Id);

                    if (organization == null)
                    {
                        return Return(HttpStatusCode.NotFound, "Organization not found.");
                    }
                    if (!await IsOwnerAsync(organization))
                    {
                        return Return(HttpStatusCode.Forbidden, "Organization belongs to another user.");
                    }
                }
                if (organization == null)
                {
                    organization = new Organization();
                }
                // A new organization gets the current user as owner. A loaded one keeps the owner
                // it was read with at this step.
                if (organization.Owner == null)
                {
                    organization.Owner = await GetUserAsync();
                }

                // UpdateInfo runs after the owner is set. The response is built from the saved
                // entity, not from the incoming view model.
                organization.UpdateInfo(organizationVM);
                await organizationBO.SaveAsync(organization);

                OrganizationOnGetVM organizationToReturn = new OrganizationOnGetVM(organization, true);
                return Return(HttpStatusCode.OK, organizationToReturn);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }

        [Route("{id:long}/join/{idService:long}")]
        public async Task<IHttpActionResult> Post(long id, long idService)
        {
            try
            {
                var organization = await organizationBO.GetByIdAsync(id);
                var service = await serviceBO.GetByIdAsync(idService);

                if (organization == null)
                {
                    return Return(HttpStatusCode.NotFound, "Organization not found.");
                }
                if (service == null)
                {
                    return Return(HttpStatusCode.NotFound, "Service not found.");
                }
                // Only the organization's ownership is checked; the service is not required to
                // belong to the caller.
                if (!await IsOwnerAsync(organization))
                {
                    return Return(HttpStatusCode.Forbidden, "Organization belongs to another user.");
                }

                ServiceClient serviceClient = await serviceClientBO.GetByOrganizationAndServiceAsync(id, idService);
                // An existing link stops the action before a second ServiceClient for the same
                // pair is saved; this case is answered with NotFound.
                if (serviceClient != null)
                {
                    return Return(HttpStatusCode.NotFound, "Organization is already joined on this service.");
                }

                serviceClient = new ServiceClient();
                serviceClient.Client = organization;
                serviceClient.Service = service;
                await serviceClientBO.SaveAsync(serviceClient);

                return Return(HttpStatusCode.OK, null);
            }
            catch (Exception)
            {
                return Return(HttpStatusCode.InternalServerError, null);
            }
        }
    }
}
