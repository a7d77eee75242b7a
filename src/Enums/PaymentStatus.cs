using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of Status of a Payment.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum PaymentStatus
{
    /// <summary>
    /// Payment is pending.
    /// </summary>
    PaymentPending,

    /// <summary>
    /// Payment has succeeded.
    /// </summary>
    PaymentSucceed,

    /// <summary>
    /// Payment has failed.
    /// </summary>
    PaymentFailed,
}
