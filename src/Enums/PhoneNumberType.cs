using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of phone number.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum PhoneNumberType
{
	/// <summary>Unknown type — default/unspecified.</summary>
	Unknown = 0,
	/// <summary>General phone number.</summary>
	Phone = 1,
	/// <summary>Mobile phone number.</summary>
	Mobile = 2,
	/// <summary>Work phone number.</summary>
	Work = 3,
	/// <summary>Home phone number.</summary>
	Home = 4,
	/// <summary>Fax number.</summary>
	Fax = 5,
	/// <summary>Other phone number type.</summary>
	Other = 6
}
