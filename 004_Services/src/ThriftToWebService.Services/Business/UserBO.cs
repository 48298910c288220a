/*
 * Looks up a user by email, optionally also by password; null when none matches.
 */
using System.Linq;
using System.Threading.Tasks;
using NHibernate.Linq;
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;

namespace ThriftToWebService.Services.Business
{
    public class UserBO : BaseBO<User>, IUserBO<User>
    {
        public async Task<User> AuthenticateAsync(string email, string password)
        {
            // The password is compared as given with the stored value, so callers must pass it in
            // the stored form.
            return await this.Session.Query<User>().FirstOrDefaultAsync(x => x.Email == email && x.Password == password);
        }

        public async Task<User> GetByEmailAsync(string email)
        {
            return await this.Session.Query<User>().FirstOrDefaultAsync(x => x.Email == email);
        }
    }
}
