namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of participant in a call session.
/// </summary>
public enum ParticipantType
{
    /// <summary>Human agent or user.</summary>
    Agent = 1,

    /// <summary>Caller or lead.</summary>
    Customer = 2,

    /// <summary>Manager who monitors or joins the call.</summary>
    Supervisor = 3,

    /// <summary>External participant (e.g. conference guest).</summary>
    External = 4,

    /// <summary>Automated system participant (e.g. voicemail, IVR).</summary>
    System = 5
}
