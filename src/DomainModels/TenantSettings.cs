/*
 * Per-tenant settings entity covering SMS, CRM fallback, outbound dialling, PBX, recording,
 * transcription, voicemail, AI and call options. Most flags are nullable, so an unset value can be
 * told apart from false, while a newly built instance starts with the defaults given here.
 * GetDefaultBusinessHours builds a Monday-to-Friday schedule in Timeslot form, the same shape that
 * TenantBusinessHour converts to and from.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Base.Attributes;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Time;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class TenantSettings : Entity
{
    public string? DrameRixProductName { get; set; }
    public string? SmsHeader { get; set; }
    public string? CrmFallbackUserId { get; set; }
    public List<string>? OutboundCountryCode { get; set; }
    
    public PbxDetails? PbxDetails { get; set; }
    /// <summary>
    /// NotMapped keeps this collection out of the table, so it stays null unless code assigns it.
    /// </summary>
    [NotMapped]
    public virtual ICollection<TenantPhoneNumber>? PhoneNumbers { get; set; }

    #region Notification Settings

    /// <summary>
    /// Builds a new list on every call with five entries, Monday to Friday, each active from 09:00
    /// to 17:30. Saturday and Sunday are left out rather than listed as inactive.
    /// </summary>
    public static List<Timeslot> GetDefaultBusinessHours()
    {
        // Both TimeSpans are reused for every weekday; the hh\:mm format gives two-digit hours and
        // minutes, so 9 h 0 m becomes 09:00 and 17 h 30 m becomes 17:30.
        var mondayStart = new TimeSpan(9, 0, 0);
        var mondayFinish = new TimeSpan(17, 30, 0);
        return new List<Timeslot>
        {
            new()
            {
                // DayOfWeek.ToString gives full English names such as Monday, not three-letter
                // codes.
                DayOfTheWeek = DayOfWeek.Monday.ToString(),
                IsActive = true,
                StartTime = mondayStart.ToString(@"hh\:mm"),
                EndTime = mondayFinish.ToString(@"hh\:mm")
            },
            new()
            {
                DayOfTheWeek = DayOfWeek.Tuesday.ToString(),
                IsActive = true,
                StartTime = mondayStart.ToString(@"hh\:mm"),
                EndTime = mondayFinish.ToString(@"hh\:mm")
            },
            new()
            {
                DayOfTheWeek = DayOfWeek.Wednesday.ToString(),
                IsActive = true,
                StartTime = mondayStart.ToString(@"hh\:mm"),
                EndTime = mondayFinish.ToString(@"hh\:mm")
            },
            new()
            {
                DayOfTheWeek = DayOfWeek.Thursday.ToString(),
                IsActive = true,
                StartTime = mondayStart.ToString(@"hh\:mm"),
                EndTime = mondayFinish.ToString(@"hh\:mm")
            },
            new()
            {
                DayOfTheWeek = DayOfWeek.Friday.ToString(),
                IsActive = true,
                StartTime = mondayStart.ToString(@"hh\:mm"),
                EndTime = mondayFinish.ToString(@"hh\:mm")
            }
        };
    }

    #endregion

    #region AI Settings

    /// <summary>
    /// A null here means unset; a new instance starts with recording, transcription, call-record
    /// upload and activity records on, and unanswered-call upload, contact schedule and voicemail
    /// off.
    /// </summary>
    public bool? UploadCallRecord { get; set; } = true;
    public bool? UploadUnAnsweredCallRecord { get; set; } = false;
    public bool? CreateActivityRecord { get; set; } = true;
    public bool? RecordAllCalls { get; set; } = true;
    public bool? TranscribeAllCalls { get; set; } = true;
    public bool? ProvideContactScheduleWithContact { get; set; } = false;
    public bool? EnableVoicemail { get; set; } = false;
    /// <summary>
    /// Starts as a new AiSettings, so a fresh instance does not hold null here, although the setter
    /// still accepts null.
    /// </summary>
    public AiSettings? AiSettings { get; set; } = new();

    #endregion

    #region Call Settings

    /// <summary>
    /// Also starts as a new object; its type is non-nullable, so code reading it expects it to be
    /// set.
    /// </summary>
    [AttachSharedAccessToken]
    public TenantCallSettings TenantCallSettings { get; set; } = new();

    #endregion
}
