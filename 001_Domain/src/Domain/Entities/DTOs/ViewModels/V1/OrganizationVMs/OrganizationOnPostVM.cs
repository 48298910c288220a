/*
 * Input model whose Code and Name Organization.UpdateInfo copies onto an entity.
 */
namespace ThriftToWebService.Domain.DTOs.ViewModels.OrganizationVMs
{
    public class OrganizationOnPostVM
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public long Id { get; set; }
    }
}
