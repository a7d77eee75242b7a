using System;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Requests;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Builders;

/// <summary>
/// Fluent builder for creating bookmark events.
/// Makes it easy to construct complex event requests.
/// </summary>
public class BookmarkEventBuilder
{
    private string _tenantCode = string.Empty;
    private Guid _callId;
    /// <summary>
    /// There is no default category, so the enum's zero value is used unless one is set.
    /// </summary>
    private BookmarkEventCategory _category;
    /// <summary>
    /// Manual is the default source, but no agent id is set unless AsManual is called.
    /// </summary>
    private BookmarkEventSource _source = BookmarkEventSource.Manual;
    private Guid? _ruleId;
    private string _matchedText = string.Empty;
    private string? _agentId;
    private string? _channel;
    private double _offsetSeconds;
    private int? _startTimeMs;
    private int? _endTimeMs;
    private double? _confidenceScore;
    private string? _rationale;

    /// <summary>
    /// The constructor is private so that every builder starts from Create with a tenant and a call
    /// id.
    /// </summary>
    private BookmarkEventBuilder() { }

    /// <summary>
    /// Creates a new builder for a bookmark event.
    /// </summary>
    public static BookmarkEventBuilder Create(string tenantCode, Guid callId)
    {
        return new BookmarkEventBuilder
        {
            _tenantCode = tenantCode,
            _callId = callId
        };
    }

    /// <summary>
    /// Sets the bookmark category.
    /// </summary>
    public BookmarkEventBuilder WithCategory(BookmarkEventCategory category)
    {
        _category = category;
        return this;
    }

    /// <summary>
    /// Sets this as a question category.
    /// </summary>
    public BookmarkEventBuilder AsQuestion()
    {
        _category = BookmarkEventCategory.Question;
        return this;
    }

    /// <summary>
    /// Sets this as a next step trigger category.
    /// </summary>
    public BookmarkEventBuilder AsNextStep()
    {
        _category = BookmarkEventCategory.NextStepTrigger;
        return this;
    }

    /// <summary>
    /// Sets this as an alert category.
    /// </summary>
    public BookmarkEventBuilder AsAlert()
    {
        _category = BookmarkEventCategory.Alert;
        return this;
    }

    /// <summary>
    /// Sets this as an objection category.
    /// </summary>
    public BookmarkEventBuilder AsObjection()
    {
        _category = BookmarkEventCategory.Objection;
        return this;
    }

    /// <summary>
    /// Sets this as a competitor mention category.
    /// </summary>
    public BookmarkEventBuilder AsCompetitorMention()
    {
        _category = BookmarkEventCategory.CompetitorMention;
        return this;
    }

    /// <summary>
    /// Sets this as a pricing discussion category.
    /// </summary>
    public BookmarkEventBuilder AsPricingDiscussion()
    {
        _category = BookmarkEventCategory.PricingDiscussion;
        return this;
    }

    /// <summary>
    /// Sets this as a commitment category.
    /// </summary>
    public BookmarkEventBuilder AsCommitment()
    {
        _category = BookmarkEventCategory.Commitment;
        return this;
    }

    /// <summary>
    /// Sets this as an escalation category.
    /// </summary>
    public BookmarkEventBuilder AsEscalation()
    {
        _category = BookmarkEventCategory.Escalation;
        return this;
    }

    /// <summary>
    /// Sets as rule match source.
    /// </summary>
    public BookmarkEventBuilder AsRuleMatch(Guid ruleId)
    {
        // Switching to another source later keeps this rule id.
        _source = BookmarkEventSource.RuleMatch;
        _ruleId = ruleId;
        return this;
    }

    /// <summary>
    /// Sets as AI detection source.
    /// </summary>
    public BookmarkEventBuilder AsAIDetection(double confidenceScore, string? rationale = null)
    {
        _source = BookmarkEventSource.AIDetection;
        // Confidence is only stored here; no range is enforced.
        _confidenceScore = confidenceScore;
        _rationale = rationale;
        return this;
    }

    /// <summary>
    /// Sets as manual source.
    /// </summary>
    public BookmarkEventBuilder AsManual(string agentId)
    {
        _source = BookmarkEventSource.Manual;
        _agentId = agentId;
        return this;
    }

    /// <summary>
    /// Sets the matched text.
    /// </summary>
    public BookmarkEventBuilder WithMatchedText(string text)
    {
        _matchedText = text;
        return this;
    }

    /// <summary>
    /// Sets the channel (agent or customer).
    /// </summary>
    public BookmarkEventBuilder OnChannel(string channel)
    {
        _channel = channel;
        return this;
    }

    /// <summary>
    /// Sets as agent channel.
    /// </summary>
    public BookmarkEventBuilder OnAgentChannel()
    {
        _channel = "Agent";
        return this;
    }

    /// <summary>
    /// Sets as customer channel.
    /// </summary>
    public BookmarkEventBuilder OnCustomerChannel()
    {
        _channel = "Customer";
        return this;
    }

    /// <summary>
    /// Sets the time range.
    /// </summary>
    public BookmarkEventBuilder WithTimeRange(int startMs, int endMs)
    {
        _startTimeMs = startMs;
        _endTimeMs = endMs;
        // The offset follows the start time; for example, 1500 ms to 4000 ms gives an offset of
        // 1.5 seconds.
        _offsetSeconds = startMs / 1000.0;
        return this;
    }

    /// <summary>
    /// Sets as point-in-time event.
    /// </summary>
    public BookmarkEventBuilder AtTime(int timeMs)
    {
        _startTimeMs = timeMs;
        _endTimeMs = timeMs;
        // The start and end are the same, giving a zero-length range.
        _offsetSeconds = timeMs / 1000.0;
        return this;
    }

    /// <summary>
    /// Sets the offset in seconds.
    /// </summary>
    public BookmarkEventBuilder AtOffset(double offsetSeconds)
    {
        _offsetSeconds = offsetSeconds;
        // The cast truncates toward zero, so 1.2345 seconds becomes 1234 ms. The end time is left
        // as it was, and an overflow of the int range is not checked.
        _startTimeMs = (int)(offsetSeconds * 1000);
        return this;
    }

    /// <summary>
    /// Sets the confidence score.
    /// </summary>
    public BookmarkEventBuilder WithConfidence(double score)
    {
        _confidenceScore = score;
        return this;
    }

    /// <summary>
    /// Sets the rationale.
    /// </summary>
    public BookmarkEventBuilder WithRationale(string rationale)
    {
        _rationale = rationale;
        return this;
    }

    /// <summary>
    /// Builds the CreateBookmarkEventRequest.
    /// </summary>
    public CreateBookmarkEventRequest Build()
    {
        // The order of the checks decides which error is reported first when several fields are
        // missing.
        if (string.IsNullOrEmpty(_tenantCode))
            throw new InvalidOperationException("TenantCode is required");

        if (_callId == Guid.Empty)
            throw new InvalidOperationException("CallId is required");

        // Matched text is required for events, though not for actions; an empty string counts as
        // missing.
        if (string.IsNullOrEmpty(_matchedText))
            throw new InvalidOperationException("MatchedText is required");

        return new CreateBookmarkEventRequest
        {
            TenantCode = _tenantCode,
            CallId = _callId,
            Category = _category,
            Source = _source,
            RuleId = _ruleId,
            MatchedText = _matchedText,
            AgentId = _agentId,
            Channel = _channel,
            OffsetSeconds = _offsetSeconds,
            StartTimeMs = _startTimeMs,
            EndTimeMs = _endTimeMs,
            ConfidenceScore = _confidenceScore,
            Rationale = _rationale
        };
    }
}
