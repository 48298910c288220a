/*
 * Finds a service by code; null when none matches, and no ordering decides among services sharing
 * a code.
 */
using System.Threading.Tasks;
using NHibernate.Linq;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;

namespace ThriftToWebService.Services.Business
{
    public class ServiceBO : BaseBO<Service>, IServiceBO<Service>
    {
        public async Task<Service> GetByCodeAsync(string code)
        {
            return await this.Session.Query<Service>().FirstOrDefaultAsync(x => x.Code == code);
        }
    }
}
