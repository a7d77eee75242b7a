using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using CYVITIX.Service.Base.Exceptions;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Extensions
{
    /// <summary>
    /// Extension methods for EF Core repository instances to retrieve table and column mapping details.
    /// Missing schema information is reported through descriptive exceptions.
    /// </summary>
    public static class SchemaExtensions
    {
        /// <summary>
        /// Obtains the fully qualified table name (schema + table) for the repository's entity type.
        /// Throws <see cref="SchemaTablePropertyException"/> if the table name cannot be resolved.
        /// </summary>
        /// <typeparam name="T">Entity type implementing IEntity.</typeparam>
        /// <param name="repository">Target repository.</param>
        public static string GetTableName<T>(this IEntityRepository<T> repository)
            where T : Entity, IEntity
        {
            if (repository == null) throw new ArgumentNullException(nameof(repository));


            // GetEntityType throws when the type is not in the model, so the null and empty
            // fallback only covers a mapped entity without a table name.
            var tableName = repository.GetEntityType()?.GetSchemaQualifiedTableName()
                       ?? string.Empty;

            // Check if table name is valid
            if (string.IsNullOrEmpty(tableName))
                throw new SchemaTablePropertyException($"Information for {typeof(T).Name} not found");

            return tableName;
        }

        /// <summary>
        /// Resolves the physical column name for a given entity property name (case-insensitive).
        /// Throws <see cref="SchemaColumnPropertyException"/> if the property cannot be found.
        /// </summary>
        /// <typeparam name="T">Entity type.</typeparam>
        /// <param name="repository">Repository providing model context.</param>
        /// <param name="propertyName">Logical property name as defined in the model.</param>
        public static string? GetColumnName<T>(this IEntityRepository<T> repository, string propertyName)
            where T : Entity, IEntity
        {
            // The property match ignores case; the first match wins if names differ only by case.
            var property = repository.GetEntityType()?.GetProperties()
                .Where(p => p.Name.Equals(propertyName, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();

            if (property == null)
                throw new SchemaColumnPropertyException($"{propertyName} information for {typeof(T).Name} not found");

            // Returns null when the property has no column mapping, for example for a property not
            // stored in a table.
            return property.GetColumnName();

        }

        /// <summary>
        /// Gets both table name and property-to-column name mappings for the specified entity type
        /// via the repository. Throws if table or property information cannot be found.
        /// </summary>
        /// <typeparam name="T">Entity type.</typeparam>
        /// <param name="repository">Repository providing model context.</param>
        public static (string tableName, Dictionary<string, string> columnMappings) GetSchemaDetails<T>(this IEntityRepository<T> repository)
            where T : Entity, IEntity
        {
            // No null check on repository here; GetEntityType throws ArgumentNullException
            // instead.
            var entityType = repository.GetEntityType();

            var tableName = entityType.GetSchemaQualifiedTableName();
            if (string.IsNullOrEmpty(tableName))
                throw new SchemaTablePropertyException($"Information for {typeof(T).Name} not found");

            var columnMappings = new Dictionary<string, string>();
            var props = entityType.GetProperties();
            if (!props.Any())
                throw new SchemaColumnPropertyException($"Properties for {typeof(T).Name} not found");

            foreach (var prop in props)
                columnMappings.Add(prop.Name, prop.GetColumnName()!);

            return (tableName, columnMappings);
        }

        /// <summary>
        /// Resolves the <see cref="IEntityType"/> metadata for the entity type associated with the repository via its DbContext model.
        /// Throws <see cref="ArgumentNullException"/> if repository is null and <see cref="NullReferenceException"/> if the entity type is not found.
        /// </summary>
        /// <typeparam name="T">Entity type.</typeparam>
        /// <param name="repository">Repository providing model context.</param>
        /// <returns>Entity type metadata.</returns>
        private static IEntityType GetEntityType<T>(this IEntityRepository<T> repository)
            where T : Entity, IEntity
        {
            if (repository == null) throw new ArgumentNullException(nameof(repository));

            // The model lookup goes through the repository's context, so the context must already
            // have a model containing T.
            return repository.GetContext().Model.FindEntityType(typeof(T)) ?? throw new NullReferenceException($"entityType");
        }
    }
}
