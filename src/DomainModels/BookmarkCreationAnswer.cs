/*
 * Stores one user's answer to a bookmark-creation question, with when it was answered and whether
 * rules were generated from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class BookmarkCreationAnswer : EntityV2
{
    public string UserId { get; set; } = default!;
    public Guid QuestionId { get; set; }

    /// <summary>
    /// Answer is not stored; it reads and writes the first item of AnswerValue. For example, with
    /// ["a","b"], setting "c" gives ["c","b"], and an empty list reads as an empty string.
    /// </summary>
    [NotMapped]
    public string Answer 
    { 
        get => AnswerValue != null && AnswerValue.Count > 0 ? AnswerValue[0] : string.Empty; 
        set 
        {
            // Rebuilds the list if it was set to null, so the setter never fails on a missing
            // list.
            if (AnswerValue == null)
            {
                AnswerValue = new List<string>();
            }

            if (AnswerValue.Count == 0)
            {
                AnswerValue.Add(value);
            }
            else
            {
                AnswerValue[0] = value;
            }
        }
    }
    
    public List<string> AnswerValue { get; set; } = new();

    public DateTime AnsweredAt { get; set; } = DateTime.UtcNow;
    public bool RulesGenerated { get; set; } = false;
    public DateTime? RulesGeneratedAt { get; set; }

    public virtual BookmarkCreationQuestion Question { get; set; }
}
