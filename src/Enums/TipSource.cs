using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// AI Tip Source
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum TipSource
{
    /// <summary>
    /// AI Algorithmic Tips
    /// </summary>
    AI=1,

    /// <summary>
    /// Tips from managers
    /// </summary>
    Manager,

    /// <summary>
    /// Tips from self
    /// </summary>
    Self,

    /// <summary>
    /// System generated tips
    /// </summary>
    System
}
