using System;
using System.Data;
using NHibernate;
using ThriftToWebService.Contracts;

namespace ThriftToWebService.Database.NHibernate
{
    /// <summary>
    /// The unit of work.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        /// <summary>
        /// The transaction.
        /// </summary>
        private readonly ITransaction transaction;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitOfWork"/> class.
        /// </summary>
        /// <param name="session">
        /// An instance of the NHibernate session.
        /// </param>
        public UnitOfWork(ISession session)
        {
            // Dispose closes this session, so the unit of work owns it from here on.
            this.Session = session;
            
            // Auto makes queries flush pending changes first, so reads inside the transaction see
            // earlier writes.
            this.Session.FlushMode = FlushMode.Auto;
            this.transaction = this.Session.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Gets the NHibernate database session.
        /// </summary>
        public ISession Session { get; private set; }

        /// <summary>
        /// Commits the transaction.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// When there is no active transaction.
        /// </exception>
        public void Commit()
        {
            // A second Commit, or a Commit after Rollback, throws because the transaction is no
            // longer active.
            if (!this.transaction.IsActive)
            {
                throw new InvalidOperationException("There is no active transaction!");
            }

            this.transaction.Commit();
        }

        /// <summary>
        /// Disposes the unit of work.
        /// </summary>
        public void Dispose()
        {
            // Anything not committed is rolled back, then the session is closed; after Commit only
            // the close happens.
            this.Rollback();
            if (this.Session.IsOpen && !this.transaction.IsActive)
            {
                this.Session.Close();
            }
        }

        /// <summary>
        /// Rolls back the transaction.
        /// </summary>
        public void Rollback()
        {
            if (this.transaction.IsActive)
            {
                this.transaction.Rollback();
            }
        }
    }
}
