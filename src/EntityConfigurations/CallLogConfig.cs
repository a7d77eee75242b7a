/*
 * Maps CallLog to the database: its key, lookup indexes mostly led by TenantCode, column sizes and
 * conversions, and its relationships. Deleting a linked party, user, team, campaign, event or
 * parent call keeps the log and clears the matching foreign key, while deleting the log removes
 * its dependent records.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Call;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallLogConfig : IEntityTypeConfiguration<CallLog>
{
    public void Configure(EntityTypeBuilder<CallLog> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        // Only RemoteId and PartyId are indexed alone; the other indexes start with TenantCode, so
        // tenant-filtered queries can use them.
        builder.HasIndex(t => t.RemoteId);
        builder.HasIndex(t => t.PartyId);
        builder.HasIndex(t => new { t.TenantCode, t.CustomerPhone });
        builder.HasIndex(t => new { t.TenantCode, t.UserId, t.StartedAtUtc });
        builder.HasIndex(t => new { t.TenantCode, t.TeamId, t.StartedAtUtc });
        builder.HasIndex(t => new { t.TenantCode, t.RoutingTargetType, t.RoutingTargetId });
        builder.HasIndex(t => new { t.TenantCode, t.Status });
        builder.HasIndex(t => new { t.TenantCode, t.CRMObjectId });
        builder.HasIndex(t => new { t.TenantCode, t.StartedAtUtc });
        builder.HasIndex(t => new { t.TenantCode, t.CallDirection });
        // The filter is raw SQL that names the column agent_to_agent_pair_id, so it must match the
        // mapped column name; rows whose pair id is null are left out of this index.
        builder.HasIndex(t => new { t.TenantCode, t.AgentToAgentPairId }).HasFilter("agent_to_agent_pair_id IS NOT NULL");
        builder.Property(t => t.CallFlow).HasJsonbClassConversion();
        builder.Property(t => t.PartySwitchLogs).HasJsonbClassConversion();
        builder.Property(t => t.CallDirection).HasEnumConversion(55);
        builder.Property(t => t.CallMedium).HasEnumConversion(55);
        builder.Property(t => t.CallRecordWrapUpStatus).HasEnumConversion(128);
        builder.Property(t => t.ConferenceCallStatus).HasEnumConversion(128);
        builder.Property(t => t.RoutingTargetType).HasEnumConversion(32);

        // On Postgres these caps become column sizes, so a longer string, such as a 21-character
        // CustomerPhone, fails on save.
        builder.Property(t => t.RemoteId).HasMaxLength(255);
        builder.Property(t => t.CRMObjectId).HasMaxLength(255);
        builder.Property(t => t.CRMObjectType).HasMaxLength(100);
        builder.Property(t => t.CustomerPhone).HasMaxLength(20);
        builder.Property(t => t.AgentPhone).HasMaxLength(20);
        builder.Property(t => t.AgentToAgentPairId).HasMaxLength(64);
        builder.Property(t => t.RoutingTargetId).HasMaxLength(64);
        builder.Property(t => t.Status).HasMaxLength(50);
        builder.Property(t => t.CallOutcome).HasMaxLength(100);
        builder.Property(t => t.TransferReason).HasMaxLength(500);
        builder.Property(t => t.TransferType).HasEnumConversion(55);

        // SetNull means deleting the party leaves its call logs in place with PartyId cleared,
        // which requires PartyId to be nullable.
        builder.HasOne(t => t.Party)
            .WithMany(t => t.CallLogs)
            .HasForeignKey(t => t.PartyId)
            .OnDelete(DeleteBehavior.SetNull);

        // The User, Team, Campaign and CallEvent links have no inverse collection and clear their
        // foreign key on delete.
        builder.HasOne(t => t.User)
            .WithMany()
            .HasForeignKey(t => t.UserId)
            .OnDelete(DeleteBehavior.SetNull);

        builder.HasOne(t => t.Team)
            .WithMany()
            .HasForeignKey(t => t.TeamId)
            .OnDelete(DeleteBehavior.SetNull);

        builder.HasOne(t => t.Campaign)
            .WithMany()
            .HasForeignKey(t => t.CampaignId)
            .OnDelete(DeleteBehavior.SetNull);

        builder.HasOne(t => t.CallEvent)
            .WithMany()
            .HasForeignKey(t => t.CallEventId)
            .OnDelete(DeleteBehavior.SetNull);

        // One-to-one links put the foreign key on the dependent, here CallRecording.CallId, and
        // Cascade removes the recording with its call log; the video details and AI insight below
        // follow this rule.
        builder.HasOne(t => t.Recording)
            .WithOne(t => t.CallLog)
            .HasForeignKey<CallRecording>(t => t.CallId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasOne(t => t.VideoDetails)
            .WithOne(t => t.CallLog)
            .HasForeignKey<CallVideoDetails>(t => t.CallId)
            .OnDelete(DeleteBehavior.Cascade);

        // Activity messages, coaching tips and participants are one-to-many children keyed by
        // CallId and are deleted together with the call log.
        builder.HasMany(t => t.ActivityMessages)
            .WithOne(t => t.CallLog)
            .HasForeignKey(t => t.CallId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasOne(t => t.AIInsight)
            .WithOne(t => t.CallLog)
            .HasForeignKey<CallAIInsight>(t => t.CallId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasMany(t => t.CoachingTips)
            .WithOne(t => t.CallLog)
            .HasForeignKey(t => t.CallId)
            .OnDelete(DeleteBehavior.Cascade);

        builder.HasMany(t => t.Participants)
            .WithOne(t => t.CallLog)
            .HasForeignKey(t => t.CallId)
            .OnDelete(DeleteBehavior.Cascade);

        // Self reference: a call can have child calls, and deleting the parent keeps the children
        // but clears their ParentCallId.
        builder.HasOne(t => t.ParentCall)
            .WithMany(t => t.ChildCalls)
            .HasForeignKey(t => t.ParentCallId)
            .OnDelete(DeleteBehavior.SetNull);

        // Transfer targets use their own foreign keys, separate from UserId and TeamId, under the
        // same clearing rule.
        builder.HasOne(t => t.TransferredToUser)
            .WithMany()
            .HasForeignKey(t => t.TransferredToUserId)
            .OnDelete(DeleteBehavior.SetNull);

        builder.HasOne(t => t.TransferredToTeam)
            .WithMany()
            .HasForeignKey(t => t.TransferredToTeamId)
            .OnDelete(DeleteBehavior.SetNull);

        // These three properties are not mapped to columns, so they are never saved and cannot be
        // used in queries translated to SQL.
        builder.Ignore(t => t.WasForwarded);
        builder.Ignore(t => t.WasDiverted);
        builder.Ignore(t => t.WasTransferred);
    }
}
