using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of status that can be an invoice for Suscription and License purchase.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum InvoiceStatus
{
    /// <summary>
    /// Invoice has pending Payment.
    /// </summary>
    PaymentPending,

    /// <summary>
    /// Invoice has succeeded Payment.
    /// </summary>
    PaymentSucceed,

    /// <summary>
    /// Invoice has failed Payment.
    /// </summary>
    PaymentFailed,
}
