/*
 * Maps ContactCRMData rows, each of which belongs to one Contact. The rows carry lists of
 * campaign, opportunity and case ids through HasJsonbClassConversion.
 */
using System.Collections.Generic;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class ContactCRMDataConfig : IEntityTypeConfiguration<ContactCRMData>
{
    public void Configure(EntityTypeBuilder<ContactCRMData> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        // The required relationship makes ContactId non-nullable. EF Core's default delete
        // behavior for required relationships is cascade, so deleting a Contact also removes its
        // CRM data rows.
        builder.HasOne(t => t.Contact).WithMany(c => c.ContactCRMData)
            .HasForeignKey(t => t.ContactId)
            .IsRequired(true); // Ensures Crm belongs to a Contact

        // Configure JSON fields for lists
        builder.Property(t => t.CampaignIds).HasJsonbClassConversion<List<string>>();
        builder.Property(t => t.OpportunityIds).HasJsonbClassConversion<List<string>>();
        builder.Property(t => t.CaseIds).HasJsonbClassConversion<List<string>>();
    }
}
