/*
 * Reduces a Service to code, name and Id for listing inside an organization view; a null service
 * leaves all three at their defaults.
 */
namespace ThriftToWebService.Domain.DTOs.ViewModels.OrganizationVMs
{
    public class ServiceOnOrganizationVM
    {
        public ServiceOnOrganizationVM(Service service)
        {
            if (service != null)
            {
                this.Code = service.Code;
                this.Name = service.Name;
                this.Id = service.Id;
            }
        }

        public string Code { get; set; }

        public string Name { get; set; }

        public long Id { get; set; }
    }
}
