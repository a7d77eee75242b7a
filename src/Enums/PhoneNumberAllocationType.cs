namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of phone number to allocate.
/// </summary>
public enum PhoneNumberAllocationType
{
    /// <summary>Any type of number.</summary>
    Any,

    /// <summary>RC numbers.</summary>
    RC,

    /// <summary>RCCA numbers.</summary>
    RCCA,

    /// <summary>Rocket PBX numbers (SIP).</summary>
    RocketPBX,

    /// <summary>Telnyx numbers.</summary>
    Telnyx,

    /// <summary>Twilio numbers.</summary>
    Twilio
}
