/*
 * Entity row linking one call record to a bookmark and a template by their string ids, each
 * defaulting to empty.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

public class AnalysedBookmark : Entity
{
    public string CallRecordId { get; set; } = string.Empty;
    public string BookmarkId { get; set; } = string.Empty;
    public string TemplateId { get; set; } = string.Empty;
}
