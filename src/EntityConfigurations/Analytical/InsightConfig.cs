/*
 * Maps insights with a key of Id plus TenantCode and an index on ContactId, and stores
 * InsightStatus as the enum member's name.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;
using CYVITIX.Service.Datastore.Postgres.Enums;


namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class InsightConfig : IEntityTypeConfiguration<Insight>
{
    public void Configure(EntityTypeBuilder<Insight> builder)
    {

        builder.HasKey(i => new { i.Id, i.TenantCode });

        // Reading a stored name that is not a PhoneInsightStatus member makes Enum.Parse throw.
        builder.Property(i => i.InsightStatus)
            .IsRequired()
            .HasConversion(
                i => Enum.GetName(typeof(PhoneInsightStatus), i),
                i => (PhoneInsightStatus)Enum.Parse(typeof(PhoneInsightStatus), i))
            ;

        builder.HasIndex(i => new { i.ContactId });
    }
}
