/*
 * Asynchronous lookups and saves for organizations, including listing those linked to a user id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ThriftToWebService.Contracts
{
    public interface IOrganizationBO<T>
    {
        Task<T> GetByIdAsync(long id);

        Task<IList<T>> GetOrganizationsByIdUserAsync(long idUser);

        Task SaveAsync(T organization);
    }
}
