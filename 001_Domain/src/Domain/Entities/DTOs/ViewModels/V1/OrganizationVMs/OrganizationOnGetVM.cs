/*
 * Shapes an Organization for reading: code, name, Id, and the client and server services reduced
 * to code, name and Id.
 */
using System.Collections.Generic;
using System.Linq;

namespace ThriftToWebService.Domain.DTOs.ViewModels.OrganizationVMs
{
    public class OrganizationOnGetVM
    {
        /// <summary>
        /// A null organization leaves every property at its default; each service list stays null
        /// when its source is null or empty.
        /// </summary>
        public OrganizationOnGetVM(Organization organization, bool loadServices)
        {
            if (organization != null)
            {
                this.Code = organization.Code;
                this.Name = organization.Name;
                this.Id = organization.Id;
                if (organization.ClientServices != null && organization.ClientServices.Any())
                {
                    // Client links with no Service are skipped, so this list can be shorter than
                    // ClientServices.
                    this.ClientServices = organization.ClientServices.Where(x => x.Service != null).Select(x => new ServiceOnOrganizationVM(x.Service)).ToList();
                }
                if (organization.ServerServices != null && organization.ServerServices.Any())
                {
                    // There is no null filter here; a null entry becomes a view model with default
                    // values.
                    this.ServerServices = organization.ServerServices.Select(x => new ServiceOnOrganizationVM(x)).ToList();
                }
            }
        }

        public IList<ServiceOnOrganizationVM> ClientServices { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public long Id { get; set; }

        public IList<ServiceOnOrganizationVM> ServerServices { get; set; }
    }
}
