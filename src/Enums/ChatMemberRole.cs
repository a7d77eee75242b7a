/*
 * Chat member permissions numbered from 1, so the default 0 matches neither Viewer nor
 * Contributor; serialized by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ChatMemberRole
    {
        Viewer = 1,
        Contributor = 2,
    }
}
