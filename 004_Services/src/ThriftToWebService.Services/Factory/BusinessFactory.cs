/*
 * Hands out the business objects behind their contract interfaces, a new one per call; they keep
 * no state of their own, since sessions come from NHibernateSessionFactory.
 */
using ThriftToWebService.Contracts;
using ThriftToWebService.Domain;
using ThriftToWebService.Services.Business;

namespace ThriftToWebService.Services.Factory
{
    public static class BusinessFactory
    {
        public static IOrganizationBO<Organization> GetInstanceOfOrganizationBO()
        {
            return new OrganizationBO();
        }

        public static IServiceBO<Service> GetInstanceOfServiceBO()
        {
            return new ServiceBO();
        }

        public static IServiceClientBO<ServiceClient> GetInstanceOfServiceClientBO()
        {
            return new ServiceClientBO();
        }

        public static IUserBO<User> GetInstanceOfUserBO()
        {
            return new UserBO();
        }
    }
}
