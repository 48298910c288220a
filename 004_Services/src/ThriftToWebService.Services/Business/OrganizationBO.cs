/*
 * Lists the organizations a user owns or belongs to in one database query.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NHibernate.Linq;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;

namespace ThriftToWebService.Services.Business
{
    public class OrganizationBO : BaseBO<Organization>, IOrganizationBO<Organization>
    {
        public async Task<IList<Organization>> GetOrganizationsByIdUserAsync(long idUser)
        {
            // An organization comes back once even if the user is both owner and member; no match
            // gives an empty list.
            return await this.Session.Query<Organization>()
                                     .Where(x => x.Owner.Id == idUser || x.Users.Any(u => u.Id == idUser))
                                     .ToListAsync();
        }
    }
}
