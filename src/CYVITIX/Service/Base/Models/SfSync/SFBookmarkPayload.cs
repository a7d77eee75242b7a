namespace CYVITIX.Service.Base.Models.SfSync;

/// <summary>
/// One bookmark of a call as sent to the CRM, with the action it triggered.
/// </summary>
public class SFBookmarkPayload
{
    public string Id { get; set; }
    public string RemoteId { get; set; }
    public string Type { get; set; }
    public string TranscriptionJson { get; set; }
    public string ActionRefId { get; set; }
    public string BookmarkDefinitionId { get; set; }
    public string BookmarkType { get; set; }
    public string Content { get; set; }
    public string Status { get; set; }
    public string Name { get; set; }
    public string ActionType { get; set; }
}
