/*
 * Bookmark holds a tag, a colour and an archive flag; CheckListBookmark points to an optional
 * template and a position.
 */
namespace CYVITIX.Service.Datastore.Postgres.Models.Bookmark;

public class Bookmark 
{
    public string Tag { get; set; } = string.Empty;
    public string Colour { get; set; } = string.Empty;
    public bool Archived { get; set; }
}

public class CheckListBookmark
{
    public string? BookmarkTemplateId { get; set; }
    public int Order { get; set; }
}
