/*
 * Holds one conference status callback as raw strings plus a sequence number. Flags such as Hold,
 * Muted and Coaching stay as text rather than bool. No property has an initializer, so every
 * string is null until it is assigned.
 */
namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class ConferenceCallProgressEvent
{
    public string Coaching { get; set; }
    public string FriendlyName { get; set; }
    public string ParticipantLabel { get; set; }
    public int SequenceNumber { get; set; }
    public string ConferenceSid { get; set; }
    public string EndConferenceOnExit { get; set; }
    public string CallSid { get; set; }
    public string StatusCallbackEvent { get; set; }
    public string Timestamp { get; set; }
    public string StartConferenceOnEnter { get; set; }
    public string Hold { get; set; }
    public string AccountSid { get; set; }
    public string Muted { get; set; }
    public string CallSidEndingConference { get; set; }
    public string ReasonConferenceEnded { get; set; }
    public string Reason { get; set; }
    public string ErrorMessage { get; set; }
    public string SipResponseCode { get; set; }
}
