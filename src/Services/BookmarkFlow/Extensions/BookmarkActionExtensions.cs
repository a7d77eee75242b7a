using System;
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Extensions;

/// <summary>
/// Extension methods for BookmarkEventAction.
/// Provides utility methods for action state checks and calculations.
/// </summary>
public static class BookmarkActionExtensions
{
    /// <summary>
    /// CRM action types that require CRM field mapping.
    /// </summary>
    private static readonly HashSet<ActionType> CRMActionTypes = new()
    {
        ActionType.Case,
        ActionType.Opportunity,
        ActionType.Lead,
        ActionType.Account,
        ActionType.Contact
    };

    /// <summary>
    /// Checks if the action is pending or ready for processing.
    /// </summary>
    public static bool IsPending(this BookmarkEventAction action)
    {
        // Ready counts as pending too, so an action stays pending until it moves to InProgress or
        // a later status.
        return action.Status == ActionExecutionStatus.Pending ||
               action.Status == ActionExecutionStatus.Ready;
    }

    /// <summary>
    /// Checks if the action has reached a terminal state.
    /// </summary>
    public static bool IsTerminal(this BookmarkEventAction action)
    {
        // Only Completed counts as terminal here; Failed, Skipped and Cancelled return false.
        return action.Status == ActionExecutionStatus.Completed;
    }

    /// <summary>
    /// Checks if the action can be completed (pending, ready, or in progress).
    /// </summary>
    public static bool CanComplete(this BookmarkEventAction action)
    {
        // Failed, Skipped, Cancelled and Completed actions cannot be completed; this set is
        // IsPending plus InProgress.
        return action.Status == ActionExecutionStatus.Pending ||
               action.Status == ActionExecutionStatus.Ready ||
               action.Status == ActionExecutionStatus.InProgress;
    }

    /// <summary>
    /// Checks if the action can be retried (failed or skipped).
    /// </summary>
    public static bool CanRetry(this BookmarkEventAction action)
    {
        // Cancelled is not retryable; only Failed and Skipped return true.
        return action.Status == ActionExecutionStatus.Failed ||
               action.Status == ActionExecutionStatus.Skipped;
    }

    /// <summary>
    /// Checks if this is a CRM object creation action.
    /// </summary>
    public static bool IsCRMAction(this BookmarkEventAction action)
    {
        // Membership comes from the CRMActionTypes set, so a new CRM type must be added there to
        // count. Task is not in the set.
        return CRMActionTypes.Contains(action.ActionType);
    }

    /// <summary>
    /// Checks if this action requires an answer to a question.
    /// </summary>
    public static bool IsQuestionAction(this BookmarkEventAction action)
    {
        return action.ActionType == ActionType.Question;
    }

    /// <summary>
    /// Gets the completion time of the action (if completed).
    /// </summary>
    public static TimeSpan? GetCompletionTime(this BookmarkEventAction action)
    {
        // Both the Completed status and a CompletedAt value are required; a completed action with
        // no CompletedAt gives null.
        if (action.Status == ActionExecutionStatus.Completed && action.CompletedAt.HasValue)
        {
            // Subtracting from the nullable CreatedDate gives null when CreatedDate has no value.
            // For example, 10:00:00 to 10:02:30 gives 2.5 minutes.
            return action.CompletedAt.Value - action.CreatedDate;
        }

        return null;
    }

    /// <summary>
    /// Gets the action's completion time in seconds.
    /// </summary>
    public static double? GetCompletionTimeSeconds(this BookmarkEventAction action)
    {
        var time = action.GetCompletionTime();
        // Stays null when there is no completion time, so callers must handle null rather than
        // zero.
        return time?.TotalSeconds;
    }

    /// <summary>
    /// Gets the value of a CRM field by name.
    /// </summary>
    public static string? GetFieldValue(this BookmarkEventAction action, string fieldName)
    {
        // A null Fields collection and a missing key both give null, and so does a key stored with
        // a null value.
        if (action.Fields != null && action.Fields.TryGetValue(fieldName, out var value))
        {
            return value;
        }

        return null;
    }

    /// <summary>
    /// Checks if a specific field is set.
    /// </summary>
    public static bool HasField(this BookmarkEventAction action, string fieldName)
    {
        // A null Fields collection counts as having no field.
        return action.Fields?.ContainsKey(fieldName) ?? false;
    }

    /// <summary>
    /// Gets a human-readable action type name.
    /// </summary>
    public static string GetActionTypeDisplayName(this BookmarkEventAction action)
    {
        // Unlisted types fall back to the enum member name.
        return action.ActionType switch
        {
            ActionType.Question => "Answer Question",
            ActionType.Case => "Create Case",
            ActionType.Opportunity => "Create Opportunity",
            ActionType.Lead => "Create Lead",
            ActionType.Account => "Create Account",
            ActionType.Contact => "Create Contact",
            ActionType.Task => "Create Task",
            ActionType.Note => "Add Note",
            ActionType.Email => "Send Email",
            ActionType.NextStep => "Next Step",
            ActionType.Alert => "Alert",
            ActionType.ScheduleCallback => "Schedule Callback",
            ActionType.Sms => "Send SMS",
            _ => action.ActionType.ToString()
        };
    }

    /// <summary>
    /// Gets a human-readable status name.
    /// </summary>
    public static string GetStatusDisplayName(this BookmarkEventAction action)
    {
        // Values outside the listed members show as "Unknown".
        return action.Status switch
        {
            ActionExecutionStatus.Pending => "Pending",
            ActionExecutionStatus.Ready => "Ready",
            ActionExecutionStatus.InProgress => "In Progress",
            ActionExecutionStatus.Completed => "Completed",
            ActionExecutionStatus.Failed => "Failed",
            ActionExecutionStatus.Skipped => "Skipped",
            ActionExecutionStatus.Cancelled => "Cancelled",
            _ => "Unknown"
        };
    }

    /// <summary>
    /// Gets a color code for the status (for UI display).
    /// </summary>
    public static string GetStatusColor(this BookmarkEventAction action)
    {
        // These are hex RGB strings for the UI; any unlisted status shows as black.
        return action.Status switch
        {
            ActionExecutionStatus.Pending => "#FFA500",      // Orange
            ActionExecutionStatus.Ready => "#4169E1",        // Royal Blue
            ActionExecutionStatus.InProgress => "#1E90FF",   // Dodger Blue
            ActionExecutionStatus.Completed => "#32CD32",    // Green
            ActionExecutionStatus.Failed => "#DC143C",       // Crimson
            ActionExecutionStatus.Skipped => "#808080",      // Gray
            ActionExecutionStatus.Cancelled => "#A9A9A9",    // Dark Gray
            _ => "#000000"                                   // Black
        };
    }

    /// <summary>
    /// Gets the age of the action (how long since it was created).
    /// </summary>
    public static TimeSpan GetAge(this BookmarkEventAction action)
    {
        // A missing CreatedDate gives a zero age, not an error.
        if (!action.CreatedDate.HasValue)
            return TimeSpan.Zero;
        // Assumes CreatedDate is in UTC; a local-time value would skew the age by the UTC offset.
        return DateTime.UtcNow - action.CreatedDate.Value;
    }

    /// <summary>
    /// Checks if the action has an external CRM record.
    /// </summary>
    public static bool HasExternalRecord(this BookmarkEventAction action)
    {
        return !string.IsNullOrEmpty(action.ExternalRecordId);
    }

    /// <summary>
    /// Gets a short description suitable for display.
    /// </summary>
    public static string GetShortDescription(this BookmarkEventAction action, int maxLength = 50)
    {
        // Falls back from description to content to the type name, so the result is never null. An
        // empty description is used as is and does not fall through.
        var description = action.ActionDescription ?? action.Content ?? action.GetActionTypeDisplayName();

        // maxLength must be at least 3, or Substring gets a negative length and throws.
        if (description.Length <= maxLength)
            return description;

        // The result is exactly maxLength characters including the ellipsis; with the default 50,
        // that is 47 characters plus "...".
        return description.Substring(0, maxLength - 3) + "...";
    }

    /// <summary>
    /// Checks if the action has any text content.
    /// </summary>
    public static bool HasContent(this BookmarkEventAction action)
    {
        return !string.IsNullOrEmpty(action.Content);
    }

    /// <summary>
    /// Checks if the action is based on a transcript quote.
    /// </summary>
    public static bool HasTranscriptQuote(this BookmarkEventAction action)
    {
        return !string.IsNullOrEmpty(action.TranscriptQuote);
    }

    /// <summary>
    /// Checks if the action has rationale explaining why it was detected.
    /// </summary>
    public static bool HasRationale(this BookmarkEventAction action)
    {
        return !string.IsNullOrEmpty(action.Rationale);
    }

    /// <summary>
    /// Checks if the action encountered an error.
    /// </summary>
    public static bool HasError(this BookmarkEventAction action)
    {
        return !string.IsNullOrEmpty(action.ErrorMessage);
    }

    /// <summary>
    /// Gets the number of CRM fields mapped for this action.
    /// </summary>
    public static int GetFieldCount(this BookmarkEventAction action)
    {
        // A null Fields collection counts as zero fields.
        return action.Fields?.Count ?? 0;
    }
}
