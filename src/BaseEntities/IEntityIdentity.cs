/*
 * Contract for records keyed by a long id, implemented by EntityIdentity; unlike the string- and
 * Guid-keyed contracts, TenantCode here is non-nullable.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Newtonsoft.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.BaseEntities
{
    public interface IEntityIdentity
    {
        [JsonPropertyName("id")]
        [Newtonsoft.Json.JsonProperty("id")]
        long Id { get; set; }

        /// <summary>
        /// Non-nullable, so implementers must supply a value; EntityIdentity defaults it to an
        /// empty string.
        /// </summary>
        [StringLength(55)]
        string TenantCode { get; set; }

        DateTime? CreatedDate { get; set; }

        [StringLength(55)]
        string? CreatedBy { get; set; }

        DateTime? ModifiedDate { get; set; }

        [StringLength(55)]
        string? ModifiedBy { get; set; }

        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        bool IsDeleted { get; set; }

        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        DateTime? DeletedDateTime { get; set; }
    }
}
