namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class Note
{
    /// <summary>
    /// Each new note gets a fresh GUID id unless one is assigned.
    /// </summary>
    public string Id { get; set; } = $"{Guid.NewGuid()}";
    
    public string AuthorUserId { get; set; } = string.Empty;
    
    public string ContactId { get; set; } = string.Empty;
    
    public string CallRecordId { get; set; } = string.Empty;
    
    public string Title { get; set; } = string.Empty;

    /// <summary>
    /// Gets or sets the HTML text content of the note.
    /// Note: This property is deprecated.
    /// Use <see cref="MarkdownText"/> instead for all note content.
    /// </summary>
    [Obsolete("HTMLText is deprecated. Use MarkdownText instead.")]
    public string HTMLText { get; set; } = string.Empty;
    
    /// <summary>
    /// Replaces HTMLText as the note content.
    /// </summary>
    public string MarkdownText { get; set; } = string.Empty;
    
    public string PlainText { get; set; } = string.Empty;
    
    public string RemoteId { get; set; } = string.Empty;
    
    public DateTime? CreatedDate { get; set; }
}
