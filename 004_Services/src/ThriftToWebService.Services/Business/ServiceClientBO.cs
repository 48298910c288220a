/*
 * Finds the service client record joining one organization, as Client, to one service, by both
 * ids.
 */
using System.Threading.Tasks;
using NHibernate.Linq;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;

namespace ThriftToWebService.Services.Business
{
    public class ServiceClientBO : BaseBO<ServiceClient>, IServiceClientBO<ServiceClient>
    {
        public async Task<ServiceClient> GetByOrganizationAndServiceAsync(long idOrganization, long idService)
        {
            // Null when that pair has no record.
            return await this.Session.Query<ServiceClient>().FirstOrDefaultAsync(x => x.Client.Id == idOrganization && x.Service.Id == idService);
        }
    }
}
