/*
 * Commit contract with async and sync save methods, each returning an int result.
 */
using System.Linq.Expressions;

namespace CYVITIX.Service.Datastore.Postgres
{
    public interface IUnitOfWork
    {
        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
        int SaveChanges();
    }
}
