using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// AI Tip Type
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum TipType
{
    /// <summary>
    /// Soft Skills
    /// </summary>
    SoftSkill = 1,

    /// <summary>
    /// Compliance or Regulatory
    /// </summary>
    Compliance,

    /// <summary>
    /// Sales or marketing
    /// </summary>
    Sales,

    /// <summary>
    /// Technical
    /// </summary>
    Technical
}
