/*
 * Audit and soft-delete base keyed by a Guid value rather than a string; the key serializes as
 * "id" in both JSON libraries, and the two soft-delete fields are omitted from output.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.BaseEntities
{
    public class EntityV2 : IEntityV2 // Concrete class
    {
        [JsonPropertyName("id")]
        [Newtonsoft.Json.JsonProperty("id")]
        public Guid Id { get; set; } = Guid.NewGuid();

        [StringLength(55)]
        public string? TenantCode { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to the UTC time of construction.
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
