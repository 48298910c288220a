/*
 * Entity holding a service's Thrift text, its latest build GUID and a pending-update flag set by
 * Service.SetForUpdate.
 */
using ThriftToWebService.Domain.Base;

namespace ThriftToWebService.Domain
{
    public class ThriftFile : Entity
    {
        public virtual string BuildedFilesGUID { get; set; }

        public virtual string Content { get; set; }

        public virtual Service Service { get; set; }

        public virtual bool WaitingUpdate { get; set; }
    }
}
