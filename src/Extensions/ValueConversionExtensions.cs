using System;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYVITIX.Service.Datastore.Postgres.Extensions;

/// <summary>
/// Smart sizes an enum column to its longest member name.
/// </summary>
public enum StringLength
{
    Smart
}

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

    /// <summary>
    /// Stores an enum name in a column sized to the enum's longest member name.
    /// </summary>
    public static PropertyBuilder HasEnumConversion<T>(this PropertyBuilder propertyBuilder)
        => propertyBuilder.HasEnumConversion<T>(Enum.GetNames(typeof(T)).Max(n => n.Length));

    /// <summary>
    /// Same as HasEnumConversion&lt;T&gt;(maxLength) with the enum type taken from the property.
    /// </summary>
    public static PropertyBuilder<TEnum> HasEnumConversion<TEnum>(this PropertyBuilder<TEnum> propertyBuilder, int maxLength)
        where TEnum : struct, Enum
    {
        ((PropertyBuilder)propertyBuilder).HasEnumConversion<TEnum>(maxLength);
        return propertyBuilder;
    }

    public static PropertyBuilder<TEnum?> HasEnumConversion<TEnum>(this PropertyBuilder<TEnum?> propertyBuilder, int maxLength)
        where TEnum : struct, Enum
    {
        ((PropertyBuilder)propertyBuilder).HasEnumConversion<TEnum>(maxLength);
        return propertyBuilder;
    }

    public static PropertyBuilder<TEnum> HasEnumConversion<TEnum>(this PropertyBuilder<TEnum> propertyBuilder, StringLength length)
        where TEnum : struct, Enum
        => propertyBuilder.HasEnumConversion(Enum.GetNames<TEnum>().Max(n => n.Length));

    public static PropertyBuilder<TEnum?> HasEnumConversion<TEnum>(this PropertyBuilder<TEnum?> propertyBuilder, StringLength length)
        where TEnum : struct, Enum
        => propertyBuilder.HasEnumConversion(Enum.GetNames<TEnum>().Max(n => n.Length));

    /// <summary>
    /// Stores the property as JSON in a jsonb column. The comparer works on the JSON, so a change
    /// inside the object marks the property modified.
    /// </summary>
    public static PropertyBuilder<T> HasJsonbClassConversion<T>(this PropertyBuilder<T> propertyBuilder)
    {
        var comparer = new ValueComparer<T>(
            (l, r) => JToken.DeepEquals(ToToken(l), ToToken(r)),
            v => ComputeTokenHash(ToToken(v)),
            v => v == null ? default : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(v)));

        propertyBuilder.HasConversion(
            v => JsonConvert.SerializeObject(v),
            v => JsonConvert.DeserializeObject<T>(v),
            comparer);
        propertyBuilder.HasColumnType("jsonb");
        return propertyBuilder;
    }

    private static JToken ToToken(object value) => value == null ? JValue.CreateNull() : JToken.FromObject(value);
}
