/*
 * Lists the kinds of call event in numeric blocks by category; both JSON serializers write them as
 * names, so renaming a member changes the JSON, while renumbering changes only the integer value.
 */
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// The type of event that occurred during a call.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum EventType
{
    // System Events
    CallStarted = 1,
    CallEnded = 2,
    CallFailed = 3,

    // Routing Events
    Ring = 10,
    Answer = 11,
    Transfer = 12,
    Hold = 13,
    Resume = 14,
    Busy = 15,
    NoAnswer = 16,
    Voicemail = 17,
    QueueEnter = 18,
    QueueExit = 19,

    // Media Events
    RecordingStarted = 20,
    RecordingStopped = 21,
    RecordingPaused = 22,
    RecordingResumed = 23,
    Mute = 24,
    Unmute = 25,

    // Transcript Events
    TranscriptChunk = 30,
    TranscriptFinal = 31,

    // Chat Events
    ChatMessage = 40,

    // Social Events
    Whisper = 41,
    /// <summary>
    /// Whisper and Note take 41 and 42, right after ChatMessage at 40, so new chat values must skip
    /// them.
    /// </summary>
    Note = 42,

    // Bookmarks
    ManualBookmark = 50,
    RuleBookmark = 51,

    // AI Events
    AI_Summary = 60,
    AI_Sentiment = 61,
    AI_Topic = 62,
    AI_Tip = 63,
    AI_NextStep = 64,
    AI_Question = 65,

    // Engagement Events
    EngagementScoreSegment = 100,
    CustomerInterest = 101,
    CustomerDisengagement = 102,
    CustomerObjection = 103,
    CustomerConfusion = 104,
    CustomerAgreement = 105,

    // Audit Events
    Audit_PartyChanged = 70,
    /// <summary>
    /// The audit block runs from 70 to 86 and is declared after the engagement block at 100;
    /// declaration order does not affect the values.
    /// </summary>
    Audit_AgentJoined = 71,
    Audit_AgentLeft = 72,
    Audit_SupervisorJoined = 73,
    Audit_SupervisorLeft = 74,
    Audit_DispositionSet = 75,
    Audit_DispositionChanged = 76,
    Audit_CRMSynced = 77,
    Audit_CRMSyncFailed = 78,
    Audit_TranscriptEdited = 79,
    Audit_RecordingDeleted = 80,
    Audit_CallShared = 81,
    Audit_CallExported = 82,
    Audit_NoteAdded = 83,
    Audit_NoteEdited = 84,
    Audit_TagAdded = 85,
    Audit_TagRemoved = 86,

    // IVR Gateway events
    IVR_MenuPlayed    = 90,
    /// <summary>
    /// IVR values fill 90 to 94, between the audit block's top of 86 and 100.
    /// </summary>
    IVR_OptionSelected = 91,
    IVR_InputReceived = 92,
    IVR_Timeout       = 93,
    IVR_InvalidInput  = 94
}
