/*
 * Builds a service from a ServiceDTO and Thrift text, fetches it by guid, and updates it from a
 * confirmation.
 */
using ThriftToWebService.Domain.DTOs.ThriftGeneration;
using ThriftToWebService.Domain.DTOs.ViewModels.BuildVMs;

namespace ThriftToWebService.Contracts
{
    public interface IThriftInterfaceResolver
    {
        void Build(ServiceDTO serviceDTO, string content);

        ServiceDTO GetService(string guid);

        void UpdateService(BuildedServiceConfirmationVM confirmationVM);
    }
}
