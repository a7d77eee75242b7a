/*
 * Conference progress of a call with explicit values from None at 0 to EndedWithoutConference at
 * 4; both JSON libraries write the name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum ConferenceCallStatus
    {
        None = 0,
        ConferenceStarted = 1,
        ConferenceInProgress = 2,
        ConferenceCompleted = 3,
        EndedWithoutConference = 4
    }
}
