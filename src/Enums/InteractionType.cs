using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums;


/// <summary>
/// Type of interaction - Call or SMS or Email
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum InteractionType
{
    /// <summary>Voice call.</summary>
	Call,
    /// <summary>SMS/text message.</summary>
	SMS,
    /// <summary>Email interaction.</summary>
	Email,
	/// <summary>Conference call.</summary>
	ConferenceCall,
}
