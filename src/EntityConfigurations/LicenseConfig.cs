/*
 * Maps License for Entity Framework Core. LicenseType goes through the enum conversion.
 * ProductPlans, a string-keyed dictionary of ProductPlan, and Features, a list of Feature, are
 * each held in one converted column rather than in related tables.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Licenses;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class LicenseConfig
    : IEntityTypeConfiguration<License>
{
    public void Configure(EntityTypeBuilder<License> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        builder.Property(t=>t.LicenseType)
            .HasEnumConversion(StringLength.Smart);

        builder.Property(t => t.ProductPlans)
            .HasJsonbClassConversion<Dictionary<string, ProductPlan>>();

        builder.Property(t => t.Features)
            .HasJsonbClassConversion<List<Feature>>();
    }
}
