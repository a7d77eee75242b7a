/*
 * Finds ModelBuilder's public ApplyConfiguration overload whose single parameter is built from the
 * given open generic type. It then creates an instance of each concrete, closed class in the
 * assembly that implements that type and passes it to the overload. It does nothing when no such
 * overload exists or the assembly is null.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System.Reflection;

namespace CYVITIX.Service.Datastore.Postgres.Extensions
{
    public static class ModelBuilderExtensions
    {
        public static void ApplyConfigurations(this ModelBuilder modelBuilder, Assembly assembly, Type configurationType)
        {
            var method = typeof(ModelBuilder).GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m =>
                {
                    if (m.Name != "ApplyConfiguration") return false;

                    var parameters = m.GetParameters();
                    return parameters.Length == 1 &&
                           parameters[0].ParameterType.IsGenericType &&
                           parameters[0].ParameterType.GetGenericTypeDefinition() == configurationType;
                });

            if (method == null) return;

            // Abstract and open generic types are filtered out because Activator.CreateInstance
            // cannot create them.
            var types = assembly?.GetTypes()
                .Where(t => !t.IsAbstract && !t.ContainsGenericParameters && t.GetInterfaces()
                    .Any(i => i.IsConstructedGenericType && i.GetGenericTypeDefinition() == configurationType));

            foreach (var type in types ?? Enumerable.Empty<Type>())
            {
                // Only one matching interface per class is applied, so a class implementing the
                // configuration type for two entities configures just one of them.
                var interfaceType = Array.Find(type.GetInterfaces(),
                    i => i.IsConstructedGenericType && i.GetGenericTypeDefinition() == configurationType);

                if (interfaceType != null)
                {
                    // Each configuration class needs a public parameterless constructor, or
                    // Activator.CreateInstance throws.
                    method.MakeGenericMethod(interfaceType.GenericTypeArguments[0])
                        .Invoke(modelBuilder, new[] { Activator.CreateInstance(type) });
                }
            }
        }
    }
}
