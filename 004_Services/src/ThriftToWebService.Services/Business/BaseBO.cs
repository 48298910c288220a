/*
 * Base for business objects: id lookup and transactional save over NHibernate, on the current
 * session when one is open, else on a fresh one.
 */
using System;
using System.Threading.Tasks;
using NHibernate;
using ThriftToWebService.Database.NHibernate;

namespace ThriftToWebService.Services.Business
{
    public abstract class BaseBO<T>
    {
        protected ISession Session
        {
            get
            {
                return NHibernateSessionFactory.SessionIsOpen() ? NHibernateSessionFactory.GetCurrentSession() : NHibernateSessionFactory.OpenSession();
            }
        }

        public async Task<T> GetByIdAsync(long id)
        {
            return await this.Session.GetAsync<T>(id);
        }

        public async Task SaveAsync(T entity)
        {
            // Read once so the unit of work and the save share one session; another read of
            // Session could open a different one.
            var session = this.Session;
            var unitOfWork = new UnitOfWork(session);
            try
            {
                await session.SaveOrUpdateAsync(entity);
                unitOfWork.Commit();
            }
            catch (Exception)
            {
                unitOfWork.Rollback();
                throw;
            }
        }
    }
}
