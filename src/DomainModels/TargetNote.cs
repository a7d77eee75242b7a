using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A manual note written by a user and attached to a target (call record, call log, party or contact).
/// </summary>
public class TargetNote : EntityV2
{
    public string AuthorUserId { get; set; }
    public NoteTargetType TargetType { get; set; }
    public string TargetId { get; set; }
    public string Body { get; set; }
    public string RemoteId { get; set; }

    [JsonIgnore]
    public virtual User Author { get; set; }
}
