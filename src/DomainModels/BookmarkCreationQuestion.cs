/*
 * Defines a question for bookmark creation and keeps its choices as JSON text in ChoicesJson
 * behind the unmapped Choices list. It also carries a display order, a placeholder and the answers
 * given to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class BookmarkCreationQuestion : EntityV2
{
    public string Name { get; set; } = string.Empty;
    public string Type { get; set; } = "choice";
    public string? Description { get; set; }
    public bool Required { get; set; } = true;
    public string ParamCode { get; set; } = string.Empty;
    public bool IsActive { get; set; } = true;
    public bool AllowMultiple { get; set; } = true;
    
    // JSON serialized list of choices
    public string? ChoicesJson { get; set; }
    
    /// <summary>
    /// Each read parses ChoicesJson afresh, so adding to the returned list changes nothing stored;
    /// assign a new list instead. Empty or unparsable JSON yields an empty list.
    /// </summary>
    [NotMapped]
    public List<string> Choices 
    { 
        get 
        {
            if (string.IsNullOrEmpty(ChoicesJson))
                return new List<string>();
            try
            {
                return JsonSerializer.Deserialize<List<string>>(ChoicesJson) ?? new List<string>();
            }
            catch
            {
                return new List<string>();
            }
        }
        set 
        {
            // Assigning null stores an empty JSON array, and ["A","B"] is stored as that same JSON
            // text.
            ChoicesJson = JsonSerializer.Serialize(value ?? new List<string>());
        }
    }
    
    public string? Placeholder { get; set; }
    public int DisplayOrder { get; set; }

    public virtual ICollection<BookmarkCreationAnswer>? Answers { get; set; }
}
