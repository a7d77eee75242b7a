using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Bookmark;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// An ordered list of bookmark templates used by another record (UsedByType, UsedById).
/// </summary>
public class CheckList : Entity
{
    public string Name { get; set; }
    public string RemoteId { get; set; }
    public string UsedByType { get; set; }
    public string UsedById { get; set; }
    public List<CheckListBookmark> Bookmarks { get; set; }
}
