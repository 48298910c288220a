/*
 * Reduces an organization to its Id for nesting in service views; a null organization gives Id 0.
 */
namespace ThriftToWebService.Domain.DTOs.ViewModels.ServiceVMs
{
    public class OrganizationOnServiceVM
    {
        public OrganizationOnServiceVM(Organization organization)
        {
            if (organization != null)
            {
                this.Id = organization.Id;
            }
        }

        public long Id { get; set; }
    }
}
