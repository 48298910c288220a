/*
 * Input model for Service.UpdateInfo, which copies code, name, server address and the Thrift
 * content; Id and Organization are not read there.
 */
namespace ThriftToWebService.Domain.DTOs.ViewModels.ServiceVMs
{
    public class ServiceOnPostVM
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public long Id { get; set; }

        public OrganizationOnServiceVM Organization { get; set; }

        public int ServerPort { get; set; }

        public string ServerUrl { get; set; }

        public ThriftFileOnServiceVM ThriftFile { get; set; }
    }
}
