/*
 * Service entity holding code, name, server address, a version counter, the owning organization,
 * client links and one Thrift definition file. UpdateInfo copies posted fields and creates the
 * file when it is missing; SetForUpdate marks the file for rebuild and bumps the version.
 */
using System.Collections.Generic;
using ThriftToWebService.Domain.Base;
using ThriftToWebService.Domain.DTOs.ViewModels.ServiceVMs;

namespace ThriftToWebService.Domain
{
    public class Service : Entity
    {
        public virtual string Code { get; set; }

        public virtual int CurrentVersion { get; set; }

        public virtual string Name { get; set; }

        public virtual Organization Owner { get; set; }

        public virtual int ServerPort { get; set; }

        public virtual string ServerUrl { get; set; }

        public virtual IList<ServiceClient> ServiceClients { get; set; }

        public virtual ThriftFile ThriftFile { get; set; }

        /// <summary>
        /// Records the build GUID on the file only if a file exists, but the version always
        /// advances.
        /// </summary>
        public virtual void SetForUpdate(string guid)
        {
            if (this.ThriftFile != null)
            {
                this.ThriftFile.WaitingUpdate = true;
                this.ThriftFile.BuildedFilesGUID = guid;
            }
            // Zero or negative versions restart at 1; otherwise the version goes up by one, e.g. 3
            // becomes 4.
            this.CurrentVersion = this.CurrentVersion > 0 ? this.CurrentVersion + 1 : 1;
        }

        public virtual void UpdateInfo(ServiceOnPostVM serviceVM)
        {
            this.Code = serviceVM.Code;
            this.Name = serviceVM.Name;
            this.ServerPort = serviceVM.ServerPort;
            this.ServerUrl = serviceVM.ServerUrl;
            if (this.ThriftFile == null)
            {
                this.ThriftFile = new ThriftFile();
                // Links the new file back to this service.
                this.ThriftFile.Service = this;
            }
            this.ThriftFile.Content = serviceVM.ThriftFile != null ? serviceVM.ThriftFile.Content : string.Empty;
        }
    }
}
