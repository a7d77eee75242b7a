using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

/// <summary>Binds a <see cref="CallFlowDefinition"/> to a team/group/extension/DDI/tenant scope.</summary>
public class CallFlowAssignment : EntityIdentity
{
    public long FlowId { get; set; }

    /// <summary>ORG, TEAM, HUNT_GROUP, EXTENSION or DDI.</summary>
    public string ScopeType { get; set; } = "TEAM";

    /// <summary>Id of the team/hunt-group/etc.</summary>
    public string ScopeId { get; set; } = string.Empty;

    public bool Enabled { get; set; } = true;
}
