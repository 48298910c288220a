/*
 * Asynchronous lookup of the record linking an organization to a service, and saving it.
 */
using System.Threading.Tasks;

namespace ThriftToWebService.Contracts
{
    public interface IServiceClientBO<T>
    {
        Task<T> GetByOrganizationAndServiceAsync(long idOrganization, long idService);

        Task SaveAsync(T serviceClient);
    }
}
