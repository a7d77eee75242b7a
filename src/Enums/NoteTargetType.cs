using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Entity type a manual note is attached to.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum NoteTargetType
{
    /// <summary>Note attached to a Call Record.</summary>
    CallRecord,

    /// <summary>Note attached to a Call Log.</summary>
    CallLog,

    /// <summary>Note attached to a Party.</summary>
    Party,

    /// <summary>Note attached to a Contact.</summary>
    Contact
}
