using System;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Newtonsoft.Json.Linq;

namespace CYVITIX.Service.Datastore.Postgres.Extensions;

public static class ValueConversionExtensions
{
    /// <summary>
    /// Hashes a JSON value by its structure, so equal documents give equal hashes. Property order
    /// counts: {"a":1,"b":2} and {"b":2,"a":1} hash differently.
    /// </summary>
    private static int ComputeTokenHash(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                // Each step is unchecked(h * 31 + part), so arithmetic overflow wraps instead of
                // throwing.
                var objHash = 17;
                foreach (var prop in ((JObject)token).Properties())
                {
                    objHash = unchecked(objHash * 31 + prop.Name.GetHashCode(StringComparison.Ordinal));
                    objHash = unchecked(objHash * 31 + ComputeTokenHash(prop.Value));
                }
                return objHash;
            case JTokenType.Array:
                var arrHash = 17;
                foreach (var child in token.Children())
                    arrHash = unchecked(arrHash * 31 + ComputeTokenHash(child));
                return arrHash;
            // JSON null and undefined both hash to 0, the same as a primitive whose Value is null.
            case JTokenType.Null:
            case JTokenType.Undefined:
                return 0;
            default:
                // Primitive hashes come from the CLR value's GetHashCode, so the integer 1 and the
                // string "1" hash differently.
                return ((JValue)token).Value?.GetHashCode() ?? 0;
        }
    }

    /// <summary>
    /// Configures an enum property to store its name as a string and read it back via Enum.Parse.
    /// </summary>
    /// <typeparam name="T">The enum type.</typeparam>
    /// <param name="propertyBuilder">The property builder.</param>
    /// <param name="maxLength">Maximum length of the stored string.</param>
    /// <returns>The configured property builder.</returns>
    public static PropertyBuilder HasEnumConversion<T>(this PropertyBuilder propertyBuilder, int maxLength)
    {
        // Writes the enum member name. On read, a name that is not defined maps to default(T), not
        // to an exception.
        var converter = new ValueConverter<T, string>(
            v => Enum.GetName(typeof(T), v)!,
            v => Enum.IsDefined(typeof(T), v)
                ? (T)Enum.Parse(typeof(T), v)
                : default(T));

        propertyBuilder.HasConversion(converter);
        // The converter is set on both the builder and the metadata, so the property's metadata
        // always reports this converter.
        propertyBuilder.Metadata.SetValueConverter(converter);
        propertyBuilder.HasMaxLength(maxLength);
        return propertyBuilder;
    }
}
