using System;
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Requests;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Builders;

/// <summary>
/// Fluent builder for creating bookmark actions.
/// Makes it easy to construct complex action requests.
/// </summary>
public class BookmarkActionBuilder
{
    /// <summary>
    /// Build rejects an empty tenant, so this default forces Create to supply one.
    /// </summary>
    private string _tenantCode = string.Empty;
    private Guid _bookmarkEventId;
    /// <summary>
    /// Task is the default type, but no "Task" sObject type is set unless AsTask is called.
    /// </summary>
    private ActionType _actionType = ActionType.Task;
    private string? _actionDescription;
    private string? _content;
    private string? _sObjectType;
    private Dictionary<string, object>? _fields;
    private string? _rationale;
    private string? _transcriptQuote;
    private DateTime? _dueDate;
    private string? _assignToUserId;
    private BookmarkPriority _priority = BookmarkPriority.Medium;

    /// <summary>
    /// The constructor is private so that every builder starts from Create with a tenant and an
    /// event id.
    /// </summary>
    private BookmarkActionBuilder() { }

    /// <summary>
    /// Creates a new builder for a bookmark action.
    /// </summary>
    public static BookmarkActionBuilder Create(string tenantCode, Guid bookmarkEventId)
    {
        return new BookmarkActionBuilder
        {
            _tenantCode = tenantCode,
            _bookmarkEventId = bookmarkEventId
        };
    }

    /// <summary>
    /// Sets the action type.
    /// </summary>
    public BookmarkActionBuilder WithActionType(ActionType actionType)
    {
        _actionType = actionType;
        return this;
    }

    /// <summary>
    /// Sets this as a question action.
    /// </summary>
    public BookmarkActionBuilder AsQuestion(string? description = null)
    {
        _actionType = ActionType.Question;
        // A null description is replaced with a default; an empty string is kept as given.
        _actionDescription = description ?? "Answer customer question";
        return this;
    }

    /// <summary>
    /// Sets this as a case creation action.
    /// </summary>
    public BookmarkActionBuilder AsCase(string caseType = "Case")
    {
        // Only the type and sObject are set; the description and content keep whatever was set
        // before.
        _actionType = ActionType.Case;
        _sObjectType = caseType;
        return this;
    }

    /// <summary>
    /// Sets this as an opportunity creation action.
    /// </summary>
    public BookmarkActionBuilder AsOpportunity()
    {
        _actionType = ActionType.Opportunity;
        _sObjectType = "Opportunity";
        return this;
    }

    /// <summary>
    /// Sets this as a lead creation action.
    /// </summary>
    public BookmarkActionBuilder AsLead()
    {
        _actionType = ActionType.Lead;
        _sObjectType = "Lead";
        return this;
    }

    /// <summary>
    /// Sets this as an account creation action.
    /// </summary>
    public BookmarkActionBuilder AsAccount()
    {
        _actionType = ActionType.Account;
        _sObjectType = "Account";
        return this;
    }

    /// <summary>
    /// Sets this as a note action.
    /// </summary>
    public BookmarkActionBuilder AsNote(string noteContent)
    {
        _actionType = ActionType.Note;
        _content = noteContent;
        return this;
    }

    /// <summary>
    /// Sets this as a task action.
    /// </summary>
    public BookmarkActionBuilder AsTask(string description, DateTime? dueDate = null)
    {
        _actionType = ActionType.Task;
        _actionDescription = description;
        _dueDate = dueDate;
        // AsTask also sets the sObject type and overwrites any due date, even with null.
        _sObjectType = "Task";
        return this;
    }

    /// <summary>
    /// Sets this as a next step action.
    /// </summary>
    public BookmarkActionBuilder AsNextStep(string description)
    {
        _actionType = ActionType.NextStep;
        _actionDescription = description;
        return this;
    }

    /// <summary>
    /// Sets this as an alert action.
    /// </summary>
    public BookmarkActionBuilder AsAlert(string message)
    {
        _actionType = ActionType.Alert;
        _content = message;
        return this;
    }

    /// <summary>
    /// Sets the action description.
    /// </summary>
    public BookmarkActionBuilder WithDescription(string description)
    {
        _actionDescription = description;
        return this;
    }

    /// <summary>
    /// Sets the action content.
    /// </summary>
    public BookmarkActionBuilder WithContent(string content)
    {
        _content = content;
        return this;
    }

    /// <summary>
    /// Sets the sObject type directly (for any type).
    /// </summary>
    public BookmarkActionBuilder WithSObjectType(string sObjectType)
    {
        _sObjectType = sObjectType;
        return this;
    }

    /// <summary>
    /// Adds a field to the CRM record.
    /// </summary>
    public BookmarkActionBuilder WithField(string fieldName, object value)
    {
        // The dictionary is created lazily, and a repeated name overwrites the earlier value.
        _fields ??= new Dictionary<string, object>();
        _fields[fieldName] = value;
        return this;
    }

    /// <summary>
    /// Sets all CRM fields at once.
    /// </summary>
    public BookmarkActionBuilder WithFields(Dictionary<string, object> fields)
    {
        // Replaces the whole set, and the caller's dictionary itself is stored, so later WithField
        // calls change that dictionary too.
        _fields = fields;
        return this;
    }

    /// <summary>
    /// Merges additional fields into existing fields.
    /// </summary>
    public BookmarkActionBuilder MergeFields(Dictionary<string, object> additionalFields)
    {
        // Incoming keys win over existing ones. A null additionalFields throws on the foreach.
        _fields ??= new Dictionary<string, object>();
        foreach (var kvp in additionalFields)
        {
            _fields[kvp.Key] = kvp.Value;
        }
        return this;
    }

    /// <summary>
    /// Sets the rationale for why this action was created.
    /// </summary>
    public BookmarkActionBuilder WithRationale(string rationale)
    {
        _rationale = rationale;
        return this;
    }

    /// <summary>
    /// Sets the transcript quote that triggered this action.
    /// </summary>
    public BookmarkActionBuilder WithTranscriptQuote(string quote)
    {
        _transcriptQuote = quote;
        return this;
    }

    /// <summary>
    /// Sets both rationale and transcript quote.
    /// </summary>
    public BookmarkActionBuilder FromTranscriptContext(string rationale, string quote)
    {
        _rationale = rationale;
        _transcriptQuote = quote;
        return this;
    }

    /// <summary>
    /// Sets the due date for the action.
    /// </summary>
    public BookmarkActionBuilder DueOn(DateTime dueDate)
    {
        _dueDate = dueDate;
        return this;
    }

    /// <summary>
    /// Sets the due date relative to now.
    /// </summary>
    public BookmarkActionBuilder DueIn(TimeSpan timeSpan)
    {
        // The time is based on UTC and taken now, when the builder is called, not when Build runs.
        _dueDate = DateTime.UtcNow.Add(timeSpan);
        return this;
    }

    /// <summary>
    /// Assigns the action to a user.
    /// </summary>
    public BookmarkActionBuilder AssignTo(string userId)
    {
        _assignToUserId = userId;
        return this;
    }

    /// <summary>
    /// Sets the priority.
    /// </summary>
    public BookmarkActionBuilder WithPriority(BookmarkPriority priority)
    {
        _priority = priority;
        return this;
    }

    /// <summary>
    /// Marks as high priority.
    /// </summary>
    public BookmarkActionBuilder HighPriority()
    {
        _priority = BookmarkPriority.High;
        return this;
    }

    /// <summary>
    /// Marks as critical priority.
    /// </summary>
    public BookmarkActionBuilder CriticalPriority()
    {
        _priority = BookmarkPriority.Critical;
        return this;
    }

    /// <summary>
    /// Marks as low priority.
    /// </summary>
    public BookmarkActionBuilder LowPriority()
    {
        _priority = BookmarkPriority.Low;
        return this;
    }

    /// <summary>
    /// Builds the CreateBookmarkActionRequest.
    /// </summary>
    public CreateBookmarkActionRequest Build()
    {
        // Only the tenant and event id are checked; the type, content and fields are not
        // validated.
        if (string.IsNullOrEmpty(_tenantCode))
            throw new InvalidOperationException("TenantCode is required");

        // An empty Guid counts as missing.
        if (_bookmarkEventId == Guid.Empty)
            throw new InvalidOperationException("BookmarkEventId is required");

        // The fields dictionary is handed over as is, not copied, so changing the builder's fields
        // after Build changes the request.
        return new CreateBookmarkActionRequest
        {
            TenantCode = _tenantCode,
            BookmarkEventId = _bookmarkEventId,
            ActionType = _actionType,
            ActionDescription = _actionDescription,
            Content = _content,
            SObjectType = _sObjectType,
            Fields = _fields,
            Rationale = _rationale,
            TranscriptQuote = _transcriptQuote,
            DueDate = _dueDate,
            AssignToUserId = _assignToUserId,
            Priority = _priority
        };
    }
}
