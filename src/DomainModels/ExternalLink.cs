using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.CRM;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// Links a party to a record in an external CRM and tracks its sync state.
/// </summary>
public class ExternalLink : EntityV2
{
    public Guid PartyId { get; set; }
    public CRMType SystemType { get; set; }
    public string ExternalEntityId { get; set; } = string.Empty;
    public ExternalEntityType EntityType { get; set; }
    public ExternalLinkSyncStatus SyncStatus { get; set; }
    public string LastSyncError { get; set; }
    public ExternalLinkMetaData MetaData { get; set; }

    public virtual Party Party { get; set; }
}
