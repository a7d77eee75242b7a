/*
 * Maps the Case entity: its key, a tenant index, a CustomField dictionary through
 * HasJsonbClassConversion, and foreign keys to Campaign, Contact and Account.
 */
using System.Collections.Generic;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CaseConfig : IEntityTypeConfiguration<Case>
{
    public void Configure(EntityTypeBuilder<Case> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        builder.Property(t => t.CustomField).HasJsonbClassConversion<Dictionary<string, string>>();

        // Each relationship is set from the Case side, so the matching Cases collections on
        // Campaign, Contact and Account need no configuration of their own.
        builder.HasOne(t => t.Campaign).WithMany(c => c.Cases)
            .HasForeignKey(t => t.CampaignId);
        builder.HasOne(t => t.Contact).WithMany(c => c.Cases)
            .HasForeignKey(t => t.ContactId);
        builder.HasOne(t => t.Account).WithMany(c => c.Cases)
            .HasForeignKey(t => t.AccountId);

    }
}
