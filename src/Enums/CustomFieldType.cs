/*
 * Value kinds a custom field can hold, from boolean to text; both JSON libraries write the member
 * name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CustomFieldType
    {
        Boolean,
        Number,
        PickList,
        DateTime,
        Text
    }
}
