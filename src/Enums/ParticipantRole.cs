namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Role of a party in a call session.
/// </summary>
public enum ParticipantRole
{
    /// <summary>Call host or primary owner.</summary>
    Host = 1,

    /// <summary>Active participant in the call.</summary>
    Participant = 2,

    /// <summary>Listen-only participant.</summary>
    Listener = 3,

    /// <summary>Private whisper (supervisor to agent only).</summary>
    Whisper = 4,

    /// <summary>AI Coaching participant.</summary>
    Coach = 5
}
