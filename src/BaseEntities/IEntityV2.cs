/*
 * Contract for records keyed by a Guid, implemented by EntityV2, with the same tenant, audit and
 * soft-delete members as the other entity contracts.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.BaseEntities
{
    public interface IEntityV2
    {
        [JsonPropertyName("id")]
        [Newtonsoft.Json.JsonProperty("id")]
        Guid Id { get; set; }

        [StringLength(55)]
        string? TenantCode { get; set; }

        DateTime? CreatedDate { get; set; }

        [StringLength(55)]
        string? CreatedBy { get; set; }

        DateTime? ModifiedDate { get; set; }

        [StringLength(55)]
        string? ModifiedBy { get; set; }

        /// <summary>
        /// Flag plus timestamp for soft deletion; both are marked to be left out of JSON.
        /// </summary>
        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        bool IsDeleted { get; set; }

        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        DateTime? DeletedDateTime { get; set; }
    }
}
