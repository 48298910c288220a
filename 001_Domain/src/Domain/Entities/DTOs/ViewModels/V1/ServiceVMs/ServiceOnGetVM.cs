/*
 * Shapes a Service for reading: code, name, Id and server address, with the owner reduced to its
 * Id and the Thrift file to its content.
 */
namespace ThriftToWebService.Domain.DTOs.ViewModels.ServiceVMs
{
    public class ServiceOnGetVM
    {
        public ServiceOnGetVM(Service service)
        {
            // A null service leaves all properties at their defaults; Organization and ThriftFile
            // stay null when the entity has no owner or no file.
            if (service != null)
            {
                this.Code = service.Code;
                this.Name = service.Name;
                this.Id = service.Id;
                this.ServerPort = service.ServerPort;
                this.ServerUrl = service.ServerUrl;
                if (service.Owner != null)
                {
                    this.Organization = new OrganizationOnServiceVM(service.Owner);
                }
                if (service.ThriftFile != null)
                {
                    this.ThriftFile = new ThriftFileOnServiceVM(service.ThriftFile);
                }
            }
        }

        public string Code { get; set; }

        public string Name { get; set; }

        public long Id { get; set; }

        public OrganizationOnServiceVM Organization { get; set; }

        public int ServerPort { get; set; }

        public string ServerUrl { get; set; }

        public ThriftFileOnServiceVM ThriftFile { get; set; }
    }
}
