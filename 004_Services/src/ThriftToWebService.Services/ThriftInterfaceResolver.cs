using System;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain.DTOs.ThriftGeneration;
using ThriftToWebService.Domain.DTOs.ViewModels.BuildVMs;

namespace ThriftToWebService.Services
{
    public class ThriftInterfaceResolver : IThriftInterfaceResolver
    {
        public void Build(ServiceDTO serviceDTO, string content) { throw new NotImplementedException(); }
        public ServiceDTO GetService(string guid) { throw new NotImplementedException(); }
        public void UpdateService(BuildedServiceConfirmationVM confirmationVM) { throw new NotImplementedException(); }
    }
}
