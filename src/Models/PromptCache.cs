namespace CYVITIX.Service.Datastore.Postgres.Models;

/// <summary>
/// Prompt context cached for one call record.
/// </summary>
public class PromptCache
{
    public string CallRecordId { get; set; }
}
