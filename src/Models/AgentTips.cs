namespace CYVITIX.Service.Datastore.Postgres.Models;

/// <summary>
/// A coaching tip shown to the agent during a call record.
/// </summary>
public class AgentTips
{
    public string TipsNote { get; set; }
}
