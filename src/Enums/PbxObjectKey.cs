using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Identifies a standard property key on a PBX object (queue, ring group, IVR menu, etc.).
/// Used instead of free-text strings so storing and sorting stays consistent everywhere.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum PbxObjectKey
{
	/// <summary>The wrapper row of an object.</summary>
	Wrapper = 1,
	/// <summary>The configuration XML blob stored on the master PBX row (e.g. queue.conf.xml).</summary>
	Main    = 2,
	/// <summary>The default/real child row that carries the actual live values for an object.</summary>
	Default = 3
}
