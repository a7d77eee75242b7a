/*
 * Checks a map of custom-field keys and string values against a set of field definitions before
 * they are accepted for an entity. Each Validate overload walks the entries in order and looks up
 * each key's definition by RemoteId. It rejects unknown or read-only fields, then hands the value
 * to a per-type checker chosen by CustomFieldType. The first failure is returned as a (false,
 * ValidationError) pair. If every entry passes, the result is (true, null).
 */
using CYVITIX.Service.Base.Constants;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Base.Services.CustomFields;

/// <summary>
/// Holds no state, so both overloads can be called as extension methods on any sequence of
/// definitions.
/// </summary>
public static class CustomFieldValidator
{
    /// <summary>
    /// Because the document is given, Contact documents are named with their ContactType in error
    /// messages; the checks themselves are the same as in the overload without a document.
    /// </summary>
    public static (bool, ValidationError?) Validate<T>(this IEnumerable<CustomFieldsDefinition> customFieldsDefinitions, T document, Dictionary<string, string> data) where T : Entity, IEntity
    {
        var documentType = typeof(T);
        // For a generic T, the name comes from its first generic argument; otherwise it is T's own
        // full name.
        string typeName = documentType.IsGenericType ? documentType.GenericTypeArguments[0].FullName! : documentType.FullName!;
        // Adds the contact's type to the name, for example a Contact whose ContactType is Person
        // is named with ".Person" after the Contact type's full name.
        if (document is Contact contact)
        {
            typeName = $"{typeof(Contact).FullName}.{contact.ContactType}";
        }

        // Entries are checked one at a time and the loop stops at the first failure, so later bad
        // keys are not reported. An empty map returns success.
        foreach (KeyValuePair<string, string> item in data)
        {
            // If two definitions share a RemoteId, only the first one in the sequence is used.
            CustomFieldsDefinition? customFieldDef = customFieldsDefinitions.FirstOrDefault(cf => cf.RemoteId == item.Key);
            if (customFieldDef is null)
            {
                return (false,
                    new ValidationError
                    {
                        Title = "Invalid Input",
                        Details = $"{typeName} does not have a {item.Key} custom field defined.",
                        ErrorCode = ErrorCodes.InvalidInput
                    });
            }
            
            // A read-only field is rejected whenever it appears in the map, whatever its value,
            // even an empty one.
            if (customFieldDef.IsReadOnly == true)
            {
                return (false, new ValidationError
                {
                    Title = "Invalid Input",
                    Details = $"{typeName} - {customFieldDef.RemoteId} value is read-only",
                    ErrorCode = ErrorCodes.InvalidInput
                });
            }
            
            // The type check is skipped for hidden fields, and for empty or null values on fields
            // marked nullable. A null IsNullable counts as not nullable, so an empty value on such
            // a field is still parsed, and for Boolean, Number and DateTime fields the empty
            // string fails.
            if ((customFieldDef.IsNullable != true || !string.IsNullOrEmpty(item.Value)) && customFieldDef.IsHidden != true)
            {
                (bool Item1, ValidationError? Item2) validate = customFieldDef.CustomFieldType switch
                {
                    CustomFieldType.Boolean => ValidateBoolean(typeName, customFieldDef, item.Value),
                    CustomFieldType.Number => ValidateNumber(typeName, customFieldDef, item.Value),
                    CustomFieldType.DateTime => ValidateDateTime(typeName, customFieldDef, item.Value),
                    CustomFieldType.PickList => ValidatePickList(typeName, customFieldDef, item.Value),
                    CustomFieldType.Text => ValidateText(typeName, customFieldDef, item.Value),
                    _ => (false, new ValidationError
                    {
                        Title = "Invalid Input",
                        Details = $"{typeName} custom field type {customFieldDef.CustomFieldType} validation is unhanded.",
                        ErrorCode = ErrorCodes.InvalidInput
                    })
                };

                // Stops at the first value that fails its type check.
                if (validate.Item1 == false)
                {
                    return validate;
                }
            }
        }

        // Reached only when every key had a definition, none was read-only, and each checked value
        // passed.
        return (true, null);
    }

    /// <summary>
    /// Works like the overload above but takes no document, so the name in messages comes only from
    /// T and never includes a contact type.
    /// </summary>
    public static (bool, ValidationError?) Validate<T>(this IEnumerable<CustomFieldsDefinition> customFieldsDefinitions, Dictionary<string, string> data) where T : Entity, IEntity
    {
        Type documentType = typeof(T);
        string typeName = documentType.IsGenericType ? documentType.GenericTypeArguments[0].FullName! : documentType.FullName!;

        foreach (KeyValuePair<string, string> item in data)
        {
            CustomFieldsDefinition? customFieldDef = customFieldsDefinitions.FirstOrDefault(cf => cf.RemoteId == item.Key);
            if (customFieldDef is null)
            {
                return (false,
                    new ValidationError
                    {
                        Title = "Invalid Input",
                        Details = $"{typeName} does not have a {item.Key} custom field defined.",
                        ErrorCode = ErrorCodes.InvalidInput
                    });
            }
            
            if (customFieldDef.IsReadOnly == true)
            {
                return (false, new ValidationError
                {
                    Title = "Invalid Input",
                    Details = $"{typeName} - {customFieldDef.RemoteId} value is read-only",
                    ErrorCode = ErrorCodes.InvalidInput
                });
            }

            if ((customFieldDef.IsNullable != true || !string.IsNullOrEmpty(item.Value)) && customFieldDef.IsHidden != true)
            {
                (bool Item1, ValidationError? Item2) validate = customFieldDef.CustomFieldType switch
                {
                    CustomFieldType.Boolean => ValidateBoolean(typeName, customFieldDef, item.Value),
                    CustomFieldType.Number => ValidateNumber(typeName, customFieldDef, item.Value),
                    CustomFieldType.DateTime => ValidateDateTime(typeName, customFieldDef, item.Value),
                    CustomFieldType.PickList => ValidatePickList(typeName, customFieldDef, item.Value),
                    CustomFieldType.Text => ValidateText(typeName, customFieldDef, item.Value),
                    _ => (false, new ValidationError
                    {
                        Title = "Invalid Input",
                        Details = $"{typeName} custom field type {customFieldDef.CustomFieldType} validation is unhandled.",
                        ErrorCode = ErrorCodes.InvalidInput
                    })
                };

                if (validate.Item1 == false)
                {
                    return validate;
                }
            }
        }

        return (true, null);
    }

    /// <summary>
    /// Passes only values that bool.TryParse accepts, which are "true" or "false" in any letter
    /// case, with surrounding spaces allowed.
    /// </summary>
    private static (bool, ValidationError?) ValidateBoolean(string typeName, CustomFieldsDefinition customField, string data)
    {
        if (bool.TryParse(data, out _))
        {
            return (true, null);
        }

        return (false, new ValidationError
        {
            Title = "Invalid Input",
            Details = $"{typeName} - {customField.RemoteId} value is invalid",
            ErrorCode = ErrorCodes.InvalidInput
        });
    }

    /// <summary>
    /// First checks that the value parses as a double, then applies the FieldLength and
    /// FieldDecimalLength limits to the raw string.
    /// </summary>
    private static (bool, ValidationError?) ValidateNumber(string typeName, CustomFieldsDefinition customField, string data)
    {
        if (double.TryParse(data, out _) == false)
        {
            return (false, new ValidationError
            {
                Title = "Invalid Input",
                Details = $"{typeName} - {customField.RemoteId} value is invalid",
                ErrorCode = ErrorCodes.InvalidInput
            });
        }

        // With no FieldLength set, any value that parses as a number passes and the decimal limit
        // is not checked.
        if (customField.FieldLength is null)
        {
            return (true, null);
        }

        // The position of the first dot is used as the count of characters before the decimal
        // point.
        int indexOfDot = data.IndexOf('.');
        if (indexOfDot == -1)
        {
            // With no dot, the whole string length is compared to FieldLength, so a sign counts
            // too: with FieldLength 3, "123" passes but "-123" and "1234" fail.
            if (data.Length > customField.FieldLength && customField.FieldLength is not null)
            {
                if (data.Length > customField.FieldLength && customField.FieldLength is not null)
                {
                    return (false, new ValidationError
                        {
                            Title = "Invalid Input",
                            Details = $"{customField.RemoteId} maximum length: {customField.FieldLength}",
                            ErrorCode = ErrorCodes.InvalidInput
                        });
                }
            }
        }

        // With a dot, both the integer part and the decimal part are measured against their own
        // limits.
        if (indexOfDot > -1)
        {
            // Trailing zeros are removed first so they do not count as decimal places: "12.500"
            // becomes "12.5", giving one decimal place.
            data = data.TrimEnd('0');
            // For "123.45", indexOfDot is 3 and the decimal count is 6 - 3 - 1 = 2, so it passes
            // when FieldLength is at least 3 and FieldDecimalLength is at least 2.
            if (indexOfDot > customField.FieldLength ||
                data.Length - indexOfDot - 1 > customField.FieldDecimalLength)
            {
                return (false, new ValidationError
                {
                    Title = "Invalid Input",
                    Details = $"{customField.RemoteId} maximum length: {customField.FieldLength}, maximum decimal places: {customField.FieldDecimalLength}",
                    ErrorCode = ErrorCodes.InvalidInput
                });
            }
        }

        return (true, null);
    }

    /// <summary>
    /// Passes any value that DateTime.TryParse accepts, which depends on the current culture's date
    /// formats.
    /// </summary>
    private static (bool, ValidationError?) ValidateDateTime(string typeName, CustomFieldsDefinition customField, string data)
    {
        if (DateTime.TryParse(data, out _))
        {
            return (true, null);
        }

        return (false, new ValidationError
        {
            Title = "Invalid Input",
            Details = $"{typeName} - {customField.RemoteId} value is invalid",
            ErrorCode = ErrorCodes.InvalidInput
        });
    }


    /// <summary>
    /// Passes when the value is found by Contains in at least one PickListValues entry's Value. If
    /// there are no entries, it fails.
    /// </summary>
    private static (bool, ValidationError?) ValidatePickList(string typeName, CustomFieldsDefinition customField, string data)
    {
        if (customField.PickListValues.Any(plv => plv.Value.Contains(data)))
        {
            return (true, null);
        }

        return (false, new ValidationError
        {
            Title = "Invalid Input",
            Details = $"{typeName} - {customField.RemoteId} value is invalid",
            ErrorCode = ErrorCodes.InvalidInput
        });
    }

    /// <summary>
    /// Only the length is checked. With FieldLength 5, "hello" passes and "hello!" fails, and with
    /// no FieldLength any text passes.
    /// </summary>
    private static (bool, ValidationError?) ValidateText(string typeName, CustomFieldsDefinition customField, string data)
    {
        if (customField.FieldLength is not null
            && data.Length > customField.FieldLength)
        {
            return (false, new ValidationError
            {
                Title = "Invalid Input",
                Details = $"{typeName} - {customField.RemoteId} length should be less than {customField.FieldLength}",
                ErrorCode = ErrorCodes.InvalidInput
            });
        }

        return (true, null);
    }
}
