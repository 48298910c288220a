/*
 * Checks domain pieces directly rather than over HTTP: how a parameter's generic type is written
 * in C#, entity equality across sessions, and a unit of work disposed without commit.
 */
using System.Collections.Generic;
using NHibernate;
using ThriftToWebService.Database.NHibernate;
using ThriftToWebService.Domain;
using ThriftToWebService.Domain.DTOs.ThriftGeneration;
using Xunit;

namespace ThriftToWebService.Tests
{
    [Collection("Api")]
    public class DomainTests
    {
        private readonly ApiFixture api;

        public DomainTests(ApiFixture api)
        {
            this.api = api;
        }

        [Fact]
        public void GenericParametersAreWrittenInCSharpSyntax()
        {
            var parameter = new ParameterDTO { Name = "values" };
            parameter.SetMyType(typeof(List<int>));
            var method = new MethodDTO { Parameters = new List<ParameterDTO> { parameter } };
            // Generic types are written with full names and angle brackets, not in reflection's
            // backtick form.
            Assert.Equal("System.Collections.Generic.List<System.Int32> values", method.ParametersToString());
        }

        [Fact]
        public void EntitiesLoadedTwiceAreOneInAHashSet()
        {
            var users = new HashSet<User>();
            for (int i = 0; i < 2; i++)
            {
                using (var session = NHibernateSessionFactory.SessionFactory.OpenSession())
                {
                    // Each iteration loads the same user in a new session, so two distinct
                    // instances reach the set.
                    users.Add(session.QueryOver<User>().Where(x => x.Email == this.api.Email).SingleOrDefault());
                }
            }
            // A single entry means the two instances count as equal although they are different
            // objects.
            Assert.Single(users);
        }

        [Fact]
        public void UnitOfWorkDisposedBeforeCommitRollsBackAndCloses()
        {
            var session = NHibernateSessionFactory.SessionFactory.OpenSession();
            var unitOfWork = new UnitOfWork(session);
            // Disposed with no Commit, the unit of work must close the session and leave no active
            // transaction.
            unitOfWork.Dispose();
            Assert.False(session.IsOpen);
            Assert.False(session.GetCurrentTransaction()?.IsActive ?? false);
        }
    }
}
