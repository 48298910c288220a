/*
 * Carries a service through code generation and build: identifiers and server settings copied from
 * a Service entity, plus the generated controllers, data types, assemblies and build GUID filled
 * in later. Helpers render the version as "v<n>" and derive the generated assembly name from Id
 * and version.
 */
using System;
using System.Collections.Generic;

namespace ThriftToWebService.Domain.DTOs.ThriftGeneration
{
    [Serializable]
    public class ServiceDTO
    {
        public ServiceDTO()
        {
        }

        /// <summary>
        /// Both service and service.Owner must be non-null, since both are dereferenced here.
        /// </summary>
        public ServiceDTO(Service service)
        {
            this.IdService = service.Id;
            this.IdOrganization = service.Owner.Id;
            this.ServiceCode = service.Code;
            this.OrganizationCode = service.Owner.Code;
            this.ServerUrl = service.ServerUrl;
            this.ServerPort = service.ServerPort;
            this.CurrentVersion = service.CurrentVersion;
        }

        public IList<string> Assemblies { get; set; }

        public string BuildedFilesGUID { get; set; }

        public IList<ControllerDTO> Controllers { get; set; }

        public int CurrentVersion { get; set; }

        public long IdOrganization { get; set; }

        public long IdService { get; set; }

        public IList<ObjectDTO> Objects { get; set; }

        public string OrganizationCode { get; set; }

        public int ServerPort { get; set; }

        public string ServerUrl { get; set; }

        public string ServiceCode { get; set; }

        public string CurrentVersionToString()
        {
            // E.g. CurrentVersion 3 gives "v3"; the value is used as is, including 0.
            return string.Format("v{0}", this.CurrentVersion);
        }

        public string CurrentVersionToUpper()
        {
            // The same text upper-cased, e.g. "V3".
            return this.CurrentVersionToString().ToUpper();
        }

        public string GetDllName(bool extension)
        {
            // IdService 42 and CurrentVersion 3 give "Service.42.v3.Generated", plus ".dll" when
            // extension is true.
            return string.Format("Service.{0}.{1}.Generated{2}", this.IdService, this.CurrentVersionToString(), extension ? ".dll" : string.Empty);
        }

        public string OrganizationCodeToLower()
        {
            // A null or blank code yields an empty string; ServiceCodeToLower follows the same
            // rule.
            if (string.IsNullOrWhiteSpace(this.OrganizationCode))
            {
                return string.Empty;
            }
            return this.OrganizationCode.ToLower();
        }

        public string ServiceCodeToLower()
        {
            if (string.IsNullOrWhiteSpace(this.ServiceCode))
            {
                return string.Empty;
            }
            return this.ServiceCode.ToLower();
        }
    }
}
