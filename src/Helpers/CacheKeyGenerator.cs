/*
 * Builds cache key strings from a type name, a tenant code and optional extra parts. The Type
 * overload joins the type and tenant with a hyphen. The generic overloads join every part with
 * dots.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.Helpers
{
    public static class CacheKeyGenerator
    {
        /// <summary>
        /// Builds a structured cache key using an object's type name, tenant code, and optional suffix.
        /// </summary>
        public static string GetCacheKey(Type type, string tenantCode, string param = "", string concatCharacter = "-")
        {
            // For example, a type named Foo, tenant "abc" and param "42" give "Foo-abc-42", while
            // an empty param gives "Foo-abc".
            string key = $"{type.Name}-{tenantCode}";
            if (!string.IsNullOrEmpty(param))
                key += $"{concatCharacter}{param}";
            return key;
        }
        public static string GetCacheKey<T>(string tenantCode)
            where T : Entity, IEntity
        {
            return $"{typeof(T).Name}.{tenantCode}";
        }
        public static string GetCacheKey<T>(string tenantCode, string id)
            where T : Entity, IEntity
        {
            var name = typeof(T).Name;
            return $"{name}.{tenantCode}.{id}";
        }

        public static string GetCacheKey<T>(string tenantCode, params string[] args)
            where T : Entity, IEntity
        {
            var name = typeof(T).Name;
            // For example, Foo, tenant "abc" and args "x" and "y" give "Foo.abc.x.y". Passing no
            // args leaves a trailing dot: "Foo.abc.".
            return $"{name}.{tenantCode}.{string.Join(".", args)}";
        }
        public static string GetCacheKey(params string[] args)
        {
            return string.Join(".", args) ?? "";
        }
    }
}
