/*
 * Applies EF Core Include expressions to a query one after another and marks the query
 * no-tracking. The query comes back unchanged when the include list is null or empty.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace CYVITIX.Service.Datastore.Postgres.Extensions
{
    public static class IQueryableIncludeResolver
    {
        public static IQueryable<TEntity> ResolveIncludes<TEntity>(this IQueryable<TEntity> query, Expression<Func<TEntity, object>>[] includes) where TEntity : class
        {
            if (includes != null && includes.Any())
            {
                foreach (Expression<Func<TEntity, object>> include in includes)
                {
                    query = query.Include(include).AsNoTracking();
                }
            }
            return query;
        }
    }
}
