using System.Linq.Expressions;
using System.Reflection;

namespace CYVITIX.Service.Datastore.Postgres.Extensions
{
    public static class QueryableExtensions
    {
        private const string DefaultSortColumnName = "Id";

        /// <summary>
        /// Sorts an <see cref="IQueryable{T}"/> dynamically by a property name and direction.
        /// Falls back to the default sort column (Id) if the property doesn't exist.
        /// Case-insensitive string sorting is performed when the target property is a string.
        /// </summary>
        /// <typeparam name="T">Entity type being queried.</typeparam>
        /// <param name="source">Source queryable instance.</param>
        /// <param name="name">Sort column name (optional; if null/empty, uses Id).</param>
        /// <param name="direction">"asc" for ascending; any other value sorts descending.</param>
        /// <returns>Sorted IOrderedQueryable&lt;T&gt;.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="source"/> is null.</exception>
        public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> source, string name, string direction)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));

            bool isStringColumn = false;

            if (string.IsNullOrEmpty(name))
            {
                // An empty name falls back to Id, so T must have an Id property or
                // Expression.Property throws.
                name = DefaultSortColumnName;
            }
            else
            {
                // The lookup ignores case, but Expression.Property below uses the name as given,
                // which can fail on a differently cased name.
                var property = Array.Find(typeof(T).GetProperties(),
                    p => string.Equals(p.Name, name, StringComparison.InvariantCultureIgnoreCase));

                if (property == null)
                {
                    // Unknown names silently sort by Id instead of throwing.
                    name = DefaultSortColumnName;
                }
                else
                {
                    isStringColumn = property.PropertyType == typeof(string);
                }
            }

            var parameter = Expression.Parameter(typeof(T), "x");
            var propertyAccess = Expression.Property(parameter, name);

            LambdaExpression lambda;
            if (isStringColumn)
            {
                // String columns sort on ToLower(), for example "alice" before "Bob"; a null value
                // throws in memory, though a database provider may translate the call.
                MethodInfo? toLowerMethod = typeof(string).GetMethod("ToLower", Type.EmptyTypes);

                MethodCallExpression lowered = Expression.Call(propertyAccess, toLowerMethod!);
                lambda = Expression.Lambda(lowered, parameter);
            }
            else
            {
                lambda = Expression.Lambda(propertyAccess, parameter);
            }

            // Only "asc" in any case sorts ascending; null or any other text sorts descending.
            var methodCall = Expression.Call(
                typeof(Queryable),
                string.Equals(direction, "asc", StringComparison.OrdinalIgnoreCase) ? "OrderBy" : "OrderByDescending",
                new[] { typeof(T), propertyAccess.Type },
                source.Expression, lambda);

            return (IOrderedQueryable<T>)source.Provider.CreateQuery<T>(methodCall);
        }
        public static IOrderedQueryable<T> OrderBy<T, TKey>(this IQueryable<T> source, Expression<Func<T, TKey>> keySelector, bool isDescending)
        {
            return isDescending ? source.OrderByDescending(keySelector) : source.OrderBy(keySelector);
        }

    }
}
