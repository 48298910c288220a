/*
 * Asynchronous lookup of a service by code or id, and saving one.
 */
using System.Threading.Tasks;

namespace ThriftToWebService.Contracts
{
    public interface IServiceBO<T>
    {
        Task<T> GetByCodeAsync(string code);

        Task<T> GetByIdAsync(long id);

        Task SaveAsync(T service);
    }
}
