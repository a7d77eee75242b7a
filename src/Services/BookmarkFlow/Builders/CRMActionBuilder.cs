using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Requests;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Builders;

/// <summary>
/// Fluent builder for creating CRM actions from bookmarks
/// Provides type-safe construction of CreateBookmarkActionRequest
/// </summary>
public class CRMActionBuilder
{
    /// <summary>
    /// Keyed by CRM API field name. Setting the same key again overwrites the earlier value, so the
    /// last call wins.
    /// </summary>
    private readonly string _tenantCode;
    private readonly Guid _bookmarkEventId;
    private readonly string _sObjectType;
    private readonly Dictionary<string, object?> _fields = new();
    private string? _rationale;
    private string? _transcriptQuote;
    /// <summary>
    /// Used unless WithActionPriority is called. This is the action's own priority, separate from
    /// the CRM "Priority" field.
    /// </summary>
    private BookmarkPriority _priority = BookmarkPriority.Medium;
    private string? _assignToUserId;

    /// <summary>
    /// Private so instances only come from the For* factories, which fix the object type for the
    /// builder's lifetime. Arguments are not checked here; Build checks them.
    /// </summary>
    private CRMActionBuilder(string tenantCode, Guid bookmarkEventId, string sObjectType)
    {
        _tenantCode = tenantCode;
        _bookmarkEventId = bookmarkEventId;
        _sObjectType = sObjectType;
    }

    // ==================== OBJECT TYPE FACTORY METHODS ====================

    /// <summary>
    /// Create a new builder for a Salesforce Case
    /// </summary>
    public static CRMActionBuilder ForCase(string tenantCode, Guid bookmarkEventId)
    {
        // These type names must match the cases in Build's switch. A mismatch would map the action
        // to ActionType.Custom.
        return new CRMActionBuilder(tenantCode, bookmarkEventId, "Case");
    }

    /// <summary>
    /// Create a new builder for a Salesforce Opportunity
    /// </summary>
    public static CRMActionBuilder ForOpportunity(string tenantCode, Guid bookmarkEventId)
    {
        return new CRMActionBuilder(tenantCode, bookmarkEventId, "Opportunity");
    }

    /// <summary>
    /// Create a new builder for a Salesforce Lead
    /// </summary>
    public static CRMActionBuilder ForLead(string tenantCode, Guid bookmarkEventId)
    {
        return new CRMActionBuilder(tenantCode, bookmarkEventId, "Lead");
    }

    /// <summary>
    /// Create a new builder for a Salesforce Task
    /// </summary>
    public static CRMActionBuilder ForTask(string tenantCode, Guid bookmarkEventId)
    {
        return new CRMActionBuilder(tenantCode, bookmarkEventId, "Task");
    }

    /// <summary>
    /// Create a new builder for a Salesforce Event
    /// </summary>
    public static CRMActionBuilder ForEvent(string tenantCode, Guid bookmarkEventId)
    {
        return new CRMActionBuilder(tenantCode, bookmarkEventId, "Event");
    }

    /// <summary>
    /// Create a new builder for a Salesforce Contact
    /// </summary>
    public static CRMActionBuilder ForContact(string tenantCode, Guid bookmarkEventId)
    {
        return new CRMActionBuilder(tenantCode, bookmarkEventId, "Contact");
    }

    /// <summary>
    /// Create a new builder for a Salesforce Account
    /// </summary>
    public static CRMActionBuilder ForAccount(string tenantCode, Guid bookmarkEventId)
    {
        return new CRMActionBuilder(tenantCode, bookmarkEventId, "Account");
    }

    /// <summary>
    /// Create a new builder for a custom Salesforce object
    /// </summary>
    public static CRMActionBuilder ForCustomObject(string tenantCode, Guid bookmarkEventId, string sObjectApiName)
    {
        // Any API name not among the standard types listed in Build maps to ActionType.Custom.
        // Passing a standard name such as "Lead" gives the same result as ForLead.
        return new CRMActionBuilder(tenantCode, bookmarkEventId, sObjectApiName);
    }

    // ==================== FIELD SETTERS ====================

    /// <summary>
    /// Set the Subject field (common for Case, Task, Event)
    /// </summary>
    public CRMActionBuilder WithSubject(string subject)
    {
        // Nothing checks that a field suits the chosen object type, so any setter can be used with
        // any factory.
        _fields["Subject"] = subject;
        return this;
    }

    /// <summary>
    /// Set the Description field (common for Case, Task, Event)
    /// </summary>
    public CRMActionBuilder WithDescription(string description)
    {
        _fields["Description"] = description;
        return this;
    }

    /// <summary>
    /// Set the Priority field (common for Case, Task, Event)
    /// </summary>
    public CRMActionBuilder WithPriority(string priority)
    {
        _fields["Priority"] = priority;
        return this;
    }

    /// <summary>
    /// Set the Status field (common for Case, Task, Event, Lead, Opportunity)
    /// </summary>
    public CRMActionBuilder WithStatus(string status)
    {
        _fields["Status"] = status;
        return this;
    }

    /// <summary>
    /// Set the OwnerId field (common for all standard objects)
    /// </summary>
    public CRMActionBuilder WithOwner(string ownerId)
    {
        _fields["OwnerId"] = ownerId;
        return this;
    }

    /// <summary>
    /// Set a custom field by name
    /// </summary>
    public CRMActionBuilder WithField(string fieldName, object value)
    {
        // The value is stored as given, so its runtime type (int, decimal, string) is what the
        // request carries. Dates are not converted here as they are in WithCloseDate.
        _fields[fieldName] = value;
        return this;
    }

    // ==================== CASE-SPECIFIC FIELDS ====================

    /// <summary>
    /// Set the Origin field (Case, Lead)
    /// </summary>
    public CRMActionBuilder WithOrigin(string origin)
    {
        _fields["Origin"] = origin;
        return this;
    }

    /// <summary>
    /// Set the Type field (Case)
    /// </summary>
    public CRMActionBuilder WithType(string type)
    {
        _fields["Type"] = type;
        return this;
    }

    /// <summary>
    /// Set the Reason field (Case)
    /// </summary>
    public CRMActionBuilder WithReason(string reason)
    {
        _fields["Reason"] = reason;
        return this;
    }

    /// <summary>
    /// Set the ContactId field (Case, Task, Event)
    /// </summary>
    public CRMActionBuilder WithContactId(string contactId)
    {
        _fields["ContactId"] = contactId;
        return this;
    }

    /// <summary>
    /// Set the AccountId field (Case, Opportunity, Task, Event)
    /// </summary>
    public CRMActionBuilder WithAccountId(string accountId)
    {
        _fields["AccountId"] = accountId;
        return this;
    }

    // ==================== OPPORTUNITY-SPECIFIC FIELDS ====================

    /// <summary>
    /// Set the Amount field (Opportunity)
    /// </summary>
    public CRMActionBuilder WithAmount(decimal amount)
    {
        // Stored as decimal, not formatted, so the consumer of Fields decides numeric formatting.
        _fields["Amount"] = amount;
        return this;
    }

    /// <summary>
    /// Set the StageName field (Opportunity)
    /// </summary>
    public CRMActionBuilder WithStage(string stageName)
    {
        _fields["StageName"] = stageName;
        return this;
    }

    /// <summary>
    /// Set the CloseDate field (Opportunity)
    /// </summary>
    public CRMActionBuilder WithCloseDate(DateTime closeDate)
    {
        // Date-only text that drops the time of day, so 14:30 and 00:00 on the same day produce
        // the same value. Formatting uses the current culture's calendar.
        _fields["CloseDate"] = closeDate.ToString("yyyy-MM-dd");
        return this;
    }

    /// <summary>
    /// Set the Probability field (Opportunity)
    /// </summary>
    public CRMActionBuilder WithProbability(int probability)
    {
        // Stored as given; no range check.
        _fields["Probability"] = probability;
        return this;
    }

    /// <summary>
    /// Set the Name field (Opportunity, Account custom objects)
    /// </summary>
    public CRMActionBuilder WithName(string name)
    {
        _fields["Name"] = name;
        return this;
    }

    // ==================== LEAD-SPECIFIC FIELDS ====================

    /// <summary>
    /// Set the Company field (Lead)
    /// </summary>
    public CRMActionBuilder WithCompany(string company)
    {
        _fields["Company"] = company;
        return this;
    }

    /// <summary>
    /// Set the LeadSource field (Lead)
    /// </summary>
    public CRMActionBuilder WithLeadSource(string leadSource)
    {
        _fields["LeadSource"] = leadSource;
        return this;
    }

    /// <summary>
    /// Set the FirstName field (Lead, Contact)
    /// </summary>
    public CRMActionBuilder WithFirstName(string firstName)
    {
        _fields["FirstName"] = firstName;
        return this;
    }

    /// <summary>
    /// Set the LastName field (Lead, Contact)
    /// </summary>
    public CRMActionBuilder WithLastName(string lastName)
    {
        _fields["LastName"] = lastName;
        return this;
    }

    /// <summary>
    /// Set the Email field (Lead, Contact)
    /// </summary>
    public CRMActionBuilder WithEmail(string email)
    {
        _fields["Email"] = email;
        return this;
    }

    /// <summary>
    /// Set the Phone field (Lead, Contact, Account)
    /// </summary>
    public CRMActionBuilder WithPhone(string phone)
    {
        _fields["Phone"] = phone;
        return this;
    }

    // ==================== TASK/EVENT-SPECIFIC FIELDS ====================

    /// <summary>
    /// Set the ActivityDate field (Task)
    /// </summary>
    public CRMActionBuilder WithDueDate(DateTime dueDate)
    {
        // Same date-only formatting as WithCloseDate. The key is ActivityDate, not a field called
        // DueDate.
        _fields["ActivityDate"] = dueDate.ToString("yyyy-MM-dd");
        return this;
    }

    /// <summary>
    /// Set the WhoId field (Task, Event) - typically Contact or Lead
    /// </summary>
    public CRMActionBuilder WithWhoId(string whoId)
    {
        _fields["WhoId"] = whoId;
        return this;
    }

    /// <summary>
    /// Set the WhatId field (Task, Event) - typically Account or Opportunity
    /// </summary>
    public CRMActionBuilder WithWhatId(string whatId)
    {
        _fields["WhatId"] = whatId;
        return this;
    }

    // ==================== METADATA FIELDS ====================

    /// <summary>
    /// Set the rationale (why this action is being taken)
    /// </summary>
    public CRMActionBuilder WithRationale(string rationale)
    {
        _rationale = rationale;
        return this;
    }

    /// <summary>
    /// Set the transcript quote (supporting evidence)
    /// </summary>
    public CRMActionBuilder WithTranscriptQuote(string quote)
    {
        _transcriptQuote = quote;
        return this;
    }

    /// <summary>
    /// Set rationale and transcript quote together
    /// </summary>
    public CRMActionBuilder FromTranscriptRange(string rationale, string quote)
    {
        // Overwrites any value set earlier by WithRationale or WithTranscriptQuote.
        _rationale = rationale;
        _transcriptQuote = quote;
        return this;
    }

    /// <summary>
    /// Set the action priority
    /// </summary>
    public CRMActionBuilder WithActionPriority(BookmarkPriority priority)
    {
        _priority = priority;
        return this;
    }

    /// <summary>
    /// Assign the action to a specific user
    /// </summary>
    public CRMActionBuilder AssignTo(string userId)
    {
        _assignToUserId = userId;
        return this;
    }

    // ==================== BUILD ====================

    /// <summary>
    /// Build the CreateBookmarkActionRequest
    /// </summary>
    public CreateBookmarkActionRequest Build()
    {
        // Both checks run only at Build. Invalid builders fail here rather than at construction.
        if (string.IsNullOrEmpty(_tenantCode))
        {
            throw new InvalidOperationException("TenantCode is required");
        }

        // An unset or default Guid counts as missing.
        if (_bookmarkEventId == Guid.Empty)
        {
            throw new InvalidOperationException("BookmarkEventId is required");
        }

        // Fields is the builder's own dictionary, not a copy. Setter calls made after Build will
        // change the returned request, and requests built twice from one builder share it. An
        // empty dictionary is sent as null, so "no fields" has a single representation.
        return new CreateBookmarkActionRequest
        {
            TenantCode = _tenantCode,
            BookmarkEventId = _bookmarkEventId,
            ActionType = _sObjectType switch
            {
                "Case" => ActionType.Case,
                "Opportunity" => ActionType.Opportunity,
                "Lead" => ActionType.Lead,
                "Account" => ActionType.Account,
                "Task" => ActionType.Task,
                "Event" => ActionType.Event,
                "Contact" => ActionType.Contact,
                _ => ActionType.Custom
            },
            ActionDescription = $"Create {_sObjectType}",
            SObjectType = _sObjectType,
            Fields = _fields.Count > 0 ? _fields : null,
            Rationale = _rationale,
            TranscriptQuote = _transcriptQuote,
            Priority = _priority,
            AssignToUserId = _assignToUserId
        };
    }
}
