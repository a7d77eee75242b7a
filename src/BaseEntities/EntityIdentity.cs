/*
 * Same audit and soft-delete shape as the string-keyed base, but with a numeric long key and a
 * non-nullable tenant code; both JSON libraries leave the soft-delete fields out.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.BaseEntities
{
    public class EntityIdentity : IEntityIdentity
    {
        [JsonPropertyName("id")]
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }

        [StringLength(55)]
        public string TenantCode { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to the UTC time at which the object is constructed.
        /// </summary>
        public DateTime? CreatedDate { get; set; } = DateTime.UtcNow;

        [StringLength(55)]
        public string? CreatedBy { get; set; }

        public DateTime? ModifiedDate { get; set; }

        [StringLength(55)]
        public string? ModifiedBy { get; set; }
        
        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsDeleted { get; set; }

        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public DateTime? DeletedDateTime { get; set; }
    }
}
