/*
 * Declares a disposable unit of work that is committed or rolled back.
 */
using System;

namespace ThriftToWebService.Contracts
{
    public interface IUnitOfWork : IDisposable
    {
        void Commit();

        void Rollback();
    }
}
