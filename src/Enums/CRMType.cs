/*
 * CRM and suite integrations serialized by member name in both JSON libraries, so renaming a
 * member changes the string that is stored or sent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CRMType
    {
        Salesforce,
        Zoho,
        Hubspot,
        GSuit,
        MSuit
    }
}
