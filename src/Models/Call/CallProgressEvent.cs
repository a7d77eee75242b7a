/*
 * Holds one call progress callback as flat string and integer fields: call identifiers, status,
 * direction, numbers and the location details reported for each party. Nothing is parsed or
 * checked here, and every non-nullable string starts empty, so a missing field reads as an empty
 * string rather than null.
 */
namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class CallProgressEvent
{
    public string AccountSid { get; set; } = string.Empty;
    public string ParentCallSid { get; set; } = string.Empty;
    /// <summary>
    /// SequenceNumber is zero when it is not supplied, and nothing in this class orders events by
    /// it.
    /// </summary>
    public int SequenceNumber { get; set; }
    public string CallSid { get; set; } = string.Empty;
    public string Called { get; set; } = string.Empty;
    public string CallbackSource { get; set; } = string.Empty;
    public int CallDuration { get; set; }
    public string CallStatus { get; set; } = string.Empty;
    public string To { get; set; } = string.Empty;
    public string From { get; set; } = string.Empty;
    public string Direction { get; set; } = string.Empty;
    /// <summary>
    /// Timestamp stays a raw string and is not converted to DateTime here.
    /// </summary>
    public string Timestamp { get; set; } = string.Empty;
    /// <summary>
    /// Only the two error fields are nullable, so null marks a missing error while an empty string
    /// marks a missing location value.
    /// </summary>
    public string? ErrorMessage { get; set; }
    public string? SipResponseCode { get; set; }
    public string CalledZip { get; set; } = string.Empty;
    public string CalledCity { get; set; } = string.Empty;
    public string CalledState { get; set; } = string.Empty;
    public string CalledCountry { get; set; } = string.Empty;
    public string ToCity { get; set; } = string.Empty;
    public string ToState { get; set; } = string.Empty;
    public string ToZip { get; set; } = string.Empty;
    public string ToCountry { get; set; } = string.Empty;
    public string CallerCity { get; set; } = string.Empty;
    public string CallerCountry { get; set; } = string.Empty;
    public string CallerZip { get; set; } = string.Empty;
    public string CallerState { get; set; } = string.Empty;
    public string FromCountry { get; set; } = string.Empty;
    public string FromCity { get; set; } = string.Empty;
    public string FromZip { get; set; } = string.Empty;
    public string FromState { get; set; } = string.Empty;
    public string VerificationStatus { get; set; } = string.Empty;
}
