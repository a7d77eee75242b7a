/*
 * User entity with identity and name fields, licence and role, availability and status,
 * preferences, PBX and VoIP details, and the state of an external identity sync. Navigation
 * collections link the user to owned records such as calls, messages, notifications, devices and
 * refresh tokens. Voicemails and phone numbers are marked NotMapped, so they are not stored on the
 * user row and stay null unless code assigns them. Features starts as an empty list, so items can
 * be added without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.User;
using CYVITIX.Service.Datastore.Postgres.Models.Voicemails;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class User : Entity
{
    public bool Available { get; set; }
    public LicenseType? LicenseType { get; set; }
    public RoleType? Role { get; set; }
    public string DisplayName { get; set; } = string.Empty;
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
    public AuthInfo? AuthInfo { get; set; }
    public UserPreferences? Preferences { get; set; }
    [NotMapped] public List<Voicemail>? Voicemails { get; set; }
    public UserStatus? UserStatus { get; set; }
    public List<string> Features { get; set; } = new();
    public PbxUserDetails? PbxUserDetails { get; set; }
    public VoipUserDetails? VoipUserDetails { get; set; }
    /// <summary>
    /// All three sync fields are nullable, so a user that has never been synced holds null in each.
    /// </summary>
    public string? ZitadelUserId { get; set; }
    public DateTime? ZitadelSyncedAt { get; set; }
    public ZitadelSyncStatus? ZitadelSyncStatus { get; set; }

    #region Relationships

    /// <summary>
    /// Every navigation collection is nullable and stays null unless it is loaded or assigned, so
    /// check it before iterating.
    /// </summary>
    public virtual ICollection<TeamMember>? TeamMembers { get; set; }
    public virtual ICollection<HuntGroupMember>? HuntGroupMembers { get; set; }
    public virtual ICollection<CallEvent>? CallEvents { get; set; }
    public virtual ICollection<CallRecord>? CallRecords { get; set; }
    public virtual ICollection<ContactSchedule>? ContactSchedules { get; set; }
    public virtual ICollection<TargetNote>? TargetNotes { get; set; }
    public virtual ICollection<EmailRecord>? Emails { get; set; }
    public virtual ICollection<SmsRecord>? SmsRecords { get; set; }
    public virtual ICollection<UserNotification>? UserNotifications { get; set; }
    public virtual ICollection<Question>? Questions { get; set; }
    public virtual ICollection<NextStep>? NextSteps { get; set; }
    public virtual ICollection<UserDevice>? UserDevices { get; set; }
    public virtual ICollection<RefreshToken>? RefreshTokens { get; set; }

    [NotMapped] public virtual ICollection<TenantPhoneNumber>? PhoneNumbers { get; set; }

    #endregion
}
