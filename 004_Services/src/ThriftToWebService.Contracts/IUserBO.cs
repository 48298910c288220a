/*
 * Asynchronous user lookup by email, optionally also matching a password.
 */
using System.Threading.Tasks;

namespace ThriftToWebService.Contracts
{
    public interface IUserBO<T>
    {
        Task<T> AuthenticateAsync(string email, string password);

        Task<T> GetByEmailAsync(string email);
    }
}
