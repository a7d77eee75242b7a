/*
 * Contract for records keyed by a nullable string id, with a tenant code, created and modified
 * stamps and soft-delete fields; Entity implements it.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.BaseEntities
{
    public interface IEntity
    {
        [JsonPropertyName("id")]
        [Newtonsoft.Json.JsonProperty("id")]
        string? Id { get; set; }

        [StringLength(55)]
        string? TenantCode { get; set; }

        DateTime? CreatedDate { get; set; }

        [StringLength(55)]
        string? CreatedBy { get; set; }

        DateTime? ModifiedDate { get; set; }

        [StringLength(55)]
        string? ModifiedBy { get; set; }

        /// <summary>
        /// Soft-delete state: the flag and its timestamp are both marked to stay out of JSON.
        /// </summary>
        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        bool IsDeleted { get; set; }

        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        DateTime? DeletedDateTime { get; set; }

    }
}
