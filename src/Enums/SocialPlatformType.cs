using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of Social Platform - Twitter, Facebook, LinkedIn
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum SocialPlatformType
{
	/// <summary>Twitter / X social platform.</summary>
	Twitter,
	/// <summary>Facebook social platform.</summary>
	Facebook,
	/// <summary>LinkedIn social platform.</summary>
	Linkedin,
}
