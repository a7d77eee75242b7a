/*
 * Maps the Campaign entity for Entity Framework Core: Id is the key, enum properties go through
 * HasEnumConversion, and list properties go through HasJsonbClassConversion and are left optional.
 * Its one relationship ties each CallEvent to a Campaign through CampaignId. The Campaign-to-Case
 * link is set up from the Case side in CaseConfig.
 */
using System.Collections.Generic;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Campaign;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CampaignConfig : IEntityTypeConfiguration<Campaign>
{
    public void Configure(EntityTypeBuilder<Campaign> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        builder.Property(t => t.Status).HasEnumConversion<Enums.CampaignStatus>();
        // IsRequired(false) makes this column and the other list columns nullable. A loaded
        // Campaign may therefore hold null rather than an empty list, and callers must check for
        // it.
        builder.Property(t => t.Assignees)
            .HasJsonbClassConversion<List<Assignee>>()
            .IsRequired(false);

        builder.Property(t => t.CallListIds)
            .HasJsonbClassConversion<List<string>>()
            .IsRequired(false);

        builder.Property(t => t.ContactIds)
            .HasJsonbClassConversion<List<string>>()
            .IsRequired(false);

        builder.Property(t => t.Documents)
            .HasJsonbClassConversion<List<string>>()
            .IsRequired(false);

        builder.Property(t => t.LeadAllocation).HasEnumConversion<Enums.LeadAllocation>();

        builder.Property(t => t.DiallingPreference).HasEnumConversion<Enums.DiallingPreference>();

        builder.Property(t => t.Scripts)
            .HasJsonbClassConversion<List<string>>()
            .IsRequired(false);

        builder.Property(t => t.CrmDocumentList)
            .HasJsonbClassConversion<List<string>>()
            .IsRequired(false);

        // CallEvent relationship
        builder.HasMany(t => t.CallEvents)
            .WithOne(t => t.Campaign)
            .HasForeignKey(t => t.CampaignId);
    }
}
