/*
 * Link entity recording that organization Client consumes Service.
 */
using ThriftToWebService.Domain.Base;

namespace ThriftToWebService.Domain
{
    public class ServiceClient : Entity
    {
        public virtual Organization Client { get; set; }
        public virtual Service Service { get; set; }
    }
}
