using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Current status of an email
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum EmailStatus
{
    /// <summary>
    /// Email created and is pending add an attempts to process it.
    /// <para>
    /// Or email is received and is pending processing.
    /// </para>
    /// </summary>
    Pending,

    /// <summary>
    /// Email is created as a draft, still editable
    /// </summary>
    Draft,

    /// <summary>
    /// Email failed to be sent (or received) for some reason.
    /// </summary>
    Failed,

	/// <summary>
	/// Email sending successfully completed (or received).
	/// </summary>
	Completed,
}
