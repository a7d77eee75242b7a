/*
 * Builds string-keyed field dictionaries for Case, Opportunity, Task and Lead records from a
 * BookmarkEvent, using its Category, MatchedText and Confidence to pick subjects, priorities,
 * types and probabilities. A caller can layer these results over template defaults with
 * MergeWithTemplate, where the event-derived values win. The result can then be checked with
 * ValidateFields, which uses the private lookup tables for required, date and numeric fields.
 * GetDefaultFields supplies per-type defaults, matching the type name without regard to case. The
 * class holds no state, and each mapping or merge call returns a new dictionary, so calls can be
 * made in any order.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Helpers;

/// <summary>
/// Helper class for mapping bookmark events to CRM fields
/// </summary>
public static class CRMFieldMapper
{
    /// <summary>
    /// Builds the field dictionary for a Case from a bookmark event.
    /// </summary>
    public static Dictionary<string, object> MapToCaseFields(BookmarkEvent bookmarkEvent, Guid? callId = null, Guid? partyId = null)
    {
        // Origin and Status start with the same values for every Case, whatever the event
        // category.
        var fields = new Dictionary<string, object>
        {
            ["Origin"] = "Phone",
            ["Status"] = "New"
        };

        // Build subject from trigger
        var subject = bookmarkEvent.Category switch
        {
            BookmarkEventCategory.Question => $"Customer Question: {GetShortText(bookmarkEvent.MatchedText, 50)}",
            BookmarkEventCategory.Escalation => $"Escalation Request",
            BookmarkEventCategory.Alert => $"Alert: {GetShortText(bookmarkEvent.MatchedText, 50)}",
            BookmarkEventCategory.Objection => $"Customer Objection",
            BookmarkEventCategory.Compliance => $"Compliance Issue",
            _ => $"Call Bookmark: {GetShortText(bookmarkEvent.MatchedText, 50)}"
        };
        // GetShortText caps the matched text at 50 characters. For example, a 60-character
        // question becomes "Customer Question: " plus its first 47 characters and "...".
        fields["Subject"] = subject;

        // Build description with context
        var description = $"Detected during call.\n\n";
        description += $"Matched Text: {bookmarkEvent.MatchedText}\n";

        if (bookmarkEvent.Confidence > 0)
        {
            // P0 renders confidence as a whole percentage in the current culture's format, so 0.87
            // shows as about 87%. Zero or negative confidence leaves this line out.
            description += $"\n\nConfidence: {bookmarkEvent.Confidence:P0}";
        }

        // Priority and Type are set next. Alert, Escalation and Compliance get High priority and
        // every other category gets Medium. Objection maps to the Type "Problem", and Alert falls
        // through to "Other".
        fields["Description"] = description;

        // Set priority based on category
        fields["Priority"] = bookmarkEvent.Category switch
        {
            BookmarkEventCategory.Alert => "High",
            BookmarkEventCategory.Escalation => "High",
            BookmarkEventCategory.Compliance => "High",
            BookmarkEventCategory.Question => "Medium",
            _ => "Medium"
        };

        // Set type
        fields["Type"] = bookmarkEvent.Category switch
        {
            BookmarkEventCategory.Question => "Question",
            BookmarkEventCategory.Escalation => "Escalation",
            BookmarkEventCategory.Objection => "Problem",
            BookmarkEventCategory.Compliance => "Compliance",
            _ => "Other"
        };

        // Add call reference if available
        if (callId.HasValue)
        {
            // The Guid is stored as its default hyphenated string. Without a callId, the
            // dictionary has only Origin, Status, Subject, Description, Priority and Type.
            fields["CYVITIX_Call_ID__c"] = callId.Value.ToString();
        }

        return fields;
    }

    /// <summary>
    /// Builds the field dictionary for an Opportunity from a bookmark event.
    /// </summary>
    public static Dictionary<string, object> MapToOpportunityFields(BookmarkEvent bookmarkEvent, decimal? amount = null, string? stage = null)
    {
        // A null stage falls back to Prospecting. CloseDate is 30 days after the current UTC date,
        // written as yyyy-MM-dd so that it passes the string date check in ValidateFields.
        var fields = new Dictionary<string, object>
        {
            ["StageName"] = stage ?? "Prospecting",
            ["CloseDate"] = DateTime.UtcNow.AddDays(30).ToString("yyyy-MM-dd")
        };

        // Build name from context
        var name = $"Opportunity - {GetShortText(bookmarkEvent.MatchedText, 80)}";
        // Names use an 80-character limit, so longer text keeps its first 77 characters followed
        // by "...".
        fields["Name"] = name;

        // Build description
        var description = $"Opportunity detected during call.\n\n";
        description += $"Trigger: {bookmarkEvent.MatchedText}\n";

        fields["Description"] = description;

        if (amount.HasValue)
        {
            // Amount stays a decimal, which IsNumeric accepts.
            fields["Amount"] = amount.Value;
        }

        // Set probability based on confidence
        if (bookmarkEvent.Confidence > 0)
        {
            // The cast truncates. For example, Confidence 0.75 gives (int)37.5 = 37, plus 10, for
            // 47, and Confidence 1.0 gives 60. The Math.Min cap only takes effect once confidence
            // exceeds 1.8.
            var probability = (int)(bookmarkEvent.Confidence * 50) + 10;
            fields["Probability"] = Math.Min(probability, 100);
        }
        else
        {
            // Zero or negative confidence gets a flat 20, the same value GetDefaultFields uses for
            // opportunities.
            fields["Probability"] = 20;
        }

        return fields;
    }

    /// <summary>
    /// Builds the field dictionary for a Task from a bookmark event.
    /// </summary>
    public static Dictionary<string, object> MapToTaskFields(BookmarkEvent bookmarkEvent, DateTime? dueDate = null, string? assigneeId = null)
    {
        // The Priority set here is overwritten later by the category switch, so that switch
        // decides the final value.
        var fields = new Dictionary<string, object>
        {
            ["Status"] = "Not Started",
            ["Priority"] = "Normal"
        };

        // Build subject from trigger
        var subject = bookmarkEvent.Category switch
        {
            BookmarkEventCategory.Question => $"Answer question: {GetShortText(bookmarkEvent.MatchedText, 50)}",
            BookmarkEventCategory.FollowUp => $"Follow up: {GetShortText(bookmarkEvent.MatchedText, 50)}",
            BookmarkEventCategory.NextStepTrigger => $"Next step: {GetShortText(bookmarkEvent.MatchedText, 50)}",
            _ => $"Task: {GetShortText(bookmarkEvent.MatchedText, 50)}"
        };
        // FollowUp and NextStepTrigger have their own prefixes. Any other category, including
        // Alert, gets "Task:".
        fields["Subject"] = subject;

        // Build description
        var description = $"Task created from call bookmark.\n\n";
        description += $"Context: {bookmarkEvent.MatchedText}";
        // ActivityDate then takes the dueDate's own date with no time-zone conversion, or the next
        // UTC day when none is given. Priority becomes High only for Alert and Escalation.
        fields["Description"] = description;

        // Set due date
        fields["ActivityDate"] = (dueDate ?? DateTime.UtcNow.AddDays(1)).ToString("yyyy-MM-dd");

        // Set priority
        fields["Priority"] = bookmarkEvent.Category switch
        {
            BookmarkEventCategory.Alert => "High",
            BookmarkEventCategory.Escalation => "High",
            _ => "Normal"
        };

        // Assign if specified
        if (!string.IsNullOrEmpty(assigneeId))
        {
            // A null or empty assigneeId leaves OwnerId out rather than setting it to an empty
            // value.
            fields["OwnerId"] = assigneeId;
        }

        return fields;
    }

    /// <summary>
    /// Builds the field dictionary for a Lead from a bookmark event.
    /// </summary>
    public static Dictionary<string, object> MapToLeadFields(BookmarkEvent bookmarkEvent, string? firstName = null, string? lastName = null, string? company = null)
    {
        // ValidateFields requires LastName and Company for leads, so a Lead built without both of
        // them fails validation.
        var fields = new Dictionary<string, object>
        {
            ["LeadSource"] = "Phone",
            ["Status"] = "Open - Not Contacted"
        };

        // Add contact info if provided
        if (!string.IsNullOrEmpty(firstName))
        {
            fields["FirstName"] = firstName;
        }

        if (!string.IsNullOrEmpty(lastName))
        {
            fields["LastName"] = lastName;
        }

        if (!string.IsNullOrEmpty(company))
        {
            fields["Company"] = company;
        }

        // Build description
        var description = $"Lead generated from call.\n\n";
        description += $"Context: {bookmarkEvent.MatchedText}";
        fields["Description"] = description;

        return fields;
    }

    /// <summary>
    /// Merges AI-generated fields with template defaults.
    /// </summary>
    public static Dictionary<string, object> MergeWithTemplate(
        Dictionary<string, object> aiFields,
        Dictionary<string, object>? templateFields)
    {
        // Template entries are copied first and the event-derived entries second, so shared keys
        // take the event value. For example, template {Priority: Low, Origin: Web} plus {Priority:
        // High} gives {Priority: High, Origin: Web}. Keys use the default case-sensitive comparer,
        // so "status" and "Status" both survive. If both inputs are null, the result is empty.
        var merged = new Dictionary<string, object>();

        // Start with template defaults
        if (templateFields != null)
        {
            foreach (var kvp in templateFields)
            {
                merged[kvp.Key] = kvp.Value;
            }
        }

        // Override with AI-generated fields
        if (aiFields != null)
        {
            foreach (var kvp in aiFields)
            {
                merged[kvp.Key] = kvp.Value;
            }
        }

        return merged;
    }

    /// <summary>
    /// Validates that required fields are present and well-formed for a SObject type.
    /// </summary>
    public static (bool IsValid, IEnumerable<string> Errors) ValidateFields(string sObjectType, Dictionary<string, object> fields)
    {
        var errors = new List<string>();

        // A null or empty dictionary returns at once with a single error, and no required or
        // format checks run.
        if (fields == null || !fields.Any())
        {
            errors.Add("No fields provided");
            return (false, errors);
        }

        // Check required fields based on SObject type
        var requiredFields = GetRequiredFields(sObjectType);
        // A key that is missing, or present with a null value, counts as missing. The key lookup
        // uses the dictionary's own comparer, while the type name is matched without regard to
        // case.
        foreach (var requiredField in requiredFields)
        {
            if (!fields.ContainsKey(requiredField) || fields[requiredField] == null)
            {
                errors.Add($"Required field '{requiredField}' is missing");
            }
        }

        // Validate field formats
        foreach (var field in fields)
        {
            // Null values skip the format checks, since a required field with a null value has
            // already been reported.
            if (field.Value == null)
                continue;

            // Validate date fields
            if (IsDateField(sObjectType, field.Key))
            {
                // Date fields accept a DateTime, or a string that DateTime.TryParse reads under
                // the current culture. Any other type, such as DateTimeOffset, is rejected.
                if (!(field.Value is string) && !(field.Value is DateTime))
                {
                    errors.Add($"Field '{field.Key}' must be a date value");
                }
                else if (field.Value is string strValue && !DateTime.TryParse(strValue, out _))
                {
                    errors.Add($"Field '{field.Key}' has invalid date format");
                }
            }

            // Validate numeric fields
            if (IsNumericField(sObjectType, field.Key) && !IsNumeric(field.Value))
            {
                errors.Add($"Field '{field.Key}' must be a numeric value");
            }
        }

        // Every failure is collected rather than stopping at the first one, so the list can hold
        // several errors for one dictionary.
        return (errors.Count == 0, errors);
    }

    /// <summary>
    /// Gets the default fields for a SObject type.
    /// </summary>
    public static Dictionary<string, object> GetDefaultFields(string sObjectType)
    {
        // Dates are computed at call time, and types not listed here yield an empty dictionary.
        return sObjectType.ToLowerInvariant() switch
        {
            "case" => new Dictionary<string, object>
            {
                ["Origin"] = "Phone",
                ["Status"] = "New",
                ["Priority"] = "Medium"
            },
            "opportunity" => new Dictionary<string, object>
            {
                ["StageName"] = "Prospecting",
                ["CloseDate"] = DateTime.UtcNow.AddDays(30).ToString("yyyy-MM-dd"),
                ["Probability"] = 20
            },
            "task" => new Dictionary<string, object>
            {
                ["Status"] = "Not Started",
                ["Priority"] = "Normal",
                ["ActivityDate"] = DateTime.UtcNow.AddDays(1).ToString("yyyy-MM-dd")
            },
            "lead" => new Dictionary<string, object>
            {
                ["LeadSource"] = "Phone",
                ["Status"] = "Open - Not Contacted"
            },
            "event" => new Dictionary<string, object>
            {
                ["DurationInMinutes"] = 30
            },
            _ => new Dictionary<string, object>()
        };
    }

    /// <summary>
    /// Types not listed here, such as a custom object, have no required fields, so validation for
    /// them only checks formats.
    /// </summary>
    private static IEnumerable<string> GetRequiredFields(string sObjectType)
    {
        return sObjectType.ToLowerInvariant() switch
        {
            "case" => new[] { "Subject" },
            "opportunity" => new[] { "Name", "StageName", "CloseDate" },
            "task" => new[] { "Subject" },
            "lead" => new[] { "LastName", "Company" },
            "contact" => new[] { "LastName" },
            "account" => new[] { "Name" },
            "event" => new[] { "Subject", "StartDateTime", "EndDateTime" },
            _ => Array.Empty<string>()
        };
    }

    /// <summary>
    /// Field names are matched without regard to case, so "closedate" also counts as a date field.
    /// </summary>
    private static bool IsDateField(string sObjectType, string fieldName)
    {
        var dateFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "CloseDate",
            "ActivityDate",
            "StartDateTime",
            "EndDateTime",
            "DueDate",
            "ReminderDateTime",
            "CreatedDate",
            "LastModifiedDate"
        };

        return dateFields.Contains(fieldName);
    }

    private static bool IsNumericField(string sObjectType, string fieldName)
    {
        var numericFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Amount",
            "Probability",
            "DurationInMinutes",
            "NumberOfEmployees"
        };

        return numericFields.Contains(fieldName);
    }

    /// <summary>
    /// Only boxed int, long, float, double and decimal values pass as numbers, along with strings
    /// that double.TryParse reads under the current culture. A short or a byte, for example, fails.
    /// </summary>
    private static bool IsNumeric(object value)
    {
        return value is int || value is long || value is float || value is double || value is decimal ||
               (value is string strValue && double.TryParse(strValue, out _));
    }

    private static string GetShortText(string? text, int maxLength)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        if (text.Length <= maxLength)
            return text;

        // The result is exactly maxLength characters long. For example, 60 characters with a limit
        // of 50 keep the first 47 plus "...". A maxLength below 3 would give a negative range.
        return text[..(maxLength - 3)] + "...";
    }
}
