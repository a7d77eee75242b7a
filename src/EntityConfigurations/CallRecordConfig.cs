/*
 * Maps the CallRecord entity to its PostgreSQL table for Entity Framework Core. It sets the key
 * and indexes, JSONB conversions for nested objects and lists, enum conversions and length limits.
 * It also sets the links to users, teams, campaigns, questions and next steps. When EF Core builds
 * the model it calls Configure, so these rules shape both migrations and queries. The class holds
 * no state of its own.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models;
using CYVITIX.Service.Datastore.Postgres.Models.Actions;
using CYVITIX.Service.Datastore.Postgres.Models.Call;
using CYVITIX.Service.Datastore.Postgres.Models.CallAnalysis;
using CYVITIX.Service.Datastore.Postgres.Models.MetaData;
using CYVITIX.Service.Datastore.Postgres.Models.User;
using Team = CYVITIX.Service.Datastore.Postgres.DomainModels.Team;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallRecordConfig : IEntityTypeConfiguration<CallRecord>
{
    public void Configure(EntityTypeBuilder<CallRecord> builder)
    {
        // Id alone is the primary key, so it is unique across all tenants; TenantCode only takes
        // part in the secondary indexes below.
        builder.HasKey(t => t.Id);

        // ---- Indexes ----
        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        // Performance: tenant + CreatedDate for date-range queries.
        builder.HasIndex(t => new { t.TenantCode, t.CreatedDate });

        // ---- JSONB Structured Value Conversions ----
        builder.Property(t => t.Note).HasJsonbClassConversion<Note>();
        // Each of these nested objects and lists goes through the shared HasJsonbClassConversion
        // extension, so changing one of these classes changes the shape of what is stored in its
        // column.
        builder.Property(t => t.RecordingDetails).HasJsonbClassConversion<Recording>();
        builder.Property(t => t.TranscriptionDetails).HasJsonbClassConversion<Transcription>();
        builder.Property(t => t.Bookmarks).HasJsonbClassConversion<List<Bookmark>>();
        builder.Property(t => t.ActionItems).HasJsonbClassConversion<List<ActionItem>>();
        // Written out in full because CallFlow is the name of both the type and its namespace,
        // which a short name could not tell apart.
        builder.Property(t => t.CallFlow).HasJsonbClassConversion<CYVITIX.Service.Base.Models.CallFlow.CallFlow>();
        builder.Property(t => t.CallEvents).HasJsonbClassConversion<List<CallProgressEvent>>();
        builder.Property(t => t.ConferenceCallEvents).HasJsonbClassConversion<List<ConferenceCallProgressEvent>>();
        builder.Property(t => t.AuditEvents).HasJsonbClassConversion<List<AuditEvent>>();
        builder.Property(t => t.Topic).HasJsonbClassConversion<Topic>();
        builder.Property(t => t.CoachingTips).HasJsonbClassConversion<List<AgentTips>>();
        builder.Property(t => t.CrmLinkData).HasJsonbClassConversion<CRMLinkData>();

        // ---- JSONB List<string> Value Conversions ----
        builder.Property(t => t.UsersWhoReceivedTheCall).HasJsonbClassConversion<List<string>>();

        // ---- Enum Value Conversions ----
        builder.Property(t => t.CallTargetType).HasEnumConversion<Enums.CallTargetType>(55);
        // The two status enums below get 128 where the target and callee types get 55, so their
        // stored names have more room.
        builder.Property(t => t.CalleeType).HasEnumConversion<CalleeType>(55);
        builder.Property(t => t.ConferenceCallStatus).HasEnumConversion<ConferenceCallStatus>(128);
        builder.Property(t => t.CallRecordWrapUpStatus).HasEnumConversion<CallRecordWrapUpStatus>(128);
        // The three analysis results are stored as whole JSONB documents, one column per kind of
        // analysis, not as enums.
        builder.Property(t => t.SentimentAnalysis).HasJsonbClassConversion<CallSentimentAnalysisResult>();
        builder.Property(t => t.EmotionAnalysis).HasJsonbClassConversion<CallEmotionAnalysisResult>();
        builder.Property(t => t.CallTalkTimeAnalysis).HasJsonbClassConversion<CallTalkTimeAnalysisResult>();

        // ---- Property Configuration ----
        builder.Property(t => t.ActivityType)
            .IsRequired(false)
            .HasMaxLength(55);

        // The 64-character limit applies to the column; the filtered index below takes only rows
        // where a pair id is set, so calls without one add nothing to it.
        builder.Property(t => t.AgentToAgentPairId).HasMaxLength(64);
        // The filter is raw SQL, so it must name the actual snake_case column; if the property or
        // the naming convention changes without this string changing too, the index definition no
        // longer matches.
        builder.HasIndex(t => new { t.TenantCode, t.AgentToAgentPairId })
            .HasFilter("agent_to_agent_pair_id IS NOT NULL");

        // ---- JSONB Conversions ----
        builder.Property(t => t.UserDetails).HasJsonbClassConversion<List<UserInfo>>().IsRequired(false);
        // IsRequired(false) lets these two columns hold null even where the property type would
        // otherwise make them required.
        builder.Property(t => t.CallRecordIds).HasJsonbClassConversion<List<string>>().IsRequired(false);
        // Content is a free-form key/value document, so no class fixes its shape.
        builder.Property(t => t.Content).HasJsonbClassConversion<Dictionary<string, object>>();

        // ---- JSONB Structured Value Conversions ----
        builder.Property(t => t.ContactsSwitch).HasJsonbClassConversion<List<ContactsSwitch>>();

        // ---- Foreign Key Relationships ----
        builder.HasOne(t => t.User)
            .WithMany(t => t.CallRecords)
            .HasForeignKey(t => t.UserId);

        // User, Team and Campaign each own a collection of call records; the foreign key columns
        // for these links sit on this table.
        builder.HasOne(t => t.Team)
            .WithMany(t => t.CallRecords)
            .HasForeignKey(t => t.TeamId);

        builder.HasOne(t => t.Campaign)
            .WithMany(t => t.CallRecords)
            .HasForeignKey(t => t.CampaignId);

        // Questions and NextSteps are child rows that point back here through their own
        // CallRecordId column.
        builder.HasMany(qs => qs.Questions).WithOne(t => t.CallRecord).HasForeignKey(t => t.CallRecordId);
        builder.HasMany(ns => ns.NextSteps).WithOne(t => t.CallRecord).HasForeignKey(t => t.CallRecordId);
    }
}
