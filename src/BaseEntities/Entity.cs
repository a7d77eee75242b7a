/*
 * Base record with a string key, tenant code, audit stamps and soft-delete fields; both
 * System.Text.Json and Newtonsoft serialize the key as "id" and leave the soft-delete fields out.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.BaseEntities
{
    public class Entity : IEntity // Concrete class
    {
        [JsonPropertyName("id")]
        [Newtonsoft.Json.JsonProperty("id")]
        public string? Id { get; set; } = $"{Guid.NewGuid()}";

        [StringLength(55)]
        public string? TenantCode { get; set; } = string.Empty;

        public DateTime? CreatedDate { get; set; }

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
