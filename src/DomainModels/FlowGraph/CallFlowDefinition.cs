using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>
/// Versioned definition of an inbound call flow. Runtime executions pin a
/// <see cref="CallFlowVersion"/>, never this root row directly, so editing a
/// live flow (a new draft version) cannot change an in-flight call.
/// </summary>
public class CallFlowDefinition : EntityIdentity
{
    public string Name { get; set; } = string.Empty;

    /// <summary>ORG, TEAM, HUNT_GROUP, EXTENSION or DDI — see FlowScopeType.</summary>
    public string ScopeType { get; set; } = "ORG";

    /// <summary>Id of the team/hunt-group/etc this flow applies to; null for ORG scope.</summary>
    public string? ScopeId { get; set; }

    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Draft and published hold version numbers, not row ids. Null means no version of that kind
    /// exists yet.
    /// </summary>
    public int? DraftVersion { get; set; }

    public int? PublishedVersion { get; set; }
}
