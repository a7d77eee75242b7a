/*
 * Transcription options for one scope type and scope id. They name a realtime and a batch provider
 * and model, and hold nullable feature switches, redaction categories and key terms, where null
 * leaves an option unset.
 */
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class TranscriptionSetting : EntityV2
{
    /// <summary>
    /// Maximum lengths for the provider, model and scope id strings; the properties here do not
    /// enforce these limits themselves.
    /// </summary>
    public const int ProviderMaxLength = 55;
    public const int ModelMaxLength = 128;
    public const int ScopeIdMaxLength = 128;

    public TranscriptionSettingScope ScopeType { get; set; }
    public string ScopeId { get; set; } = string.Empty;

    public string? RealtimeProvider { get; set; }
    public string? RealtimeModel { get; set; }
    public string? BatchProvider { get; set; }
    public string? BatchModel { get; set; }

    public bool? Punctuate { get; set; }
    public bool? Utterances { get; set; }
    public bool? ProfanityFilter { get; set; }
    public bool? Numerals { get; set; }
    public bool? FillerWords { get; set; }
    public List<string>? Redact { get; set; }
    public List<string>? Keyterms { get; set; }
}
