/*
 * Maps AppVersion with Id as the key and a non-unique index on Id with TenantCode. AppType and
 * DeviceType go through the shared enum conversion, and Changelog is kept as a JSON column holding
 * a list of ChangelogItem.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.AppVersion;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class AppVersionConfig : IEntityTypeConfiguration<AppVersion>
    {
        public void Configure(EntityTypeBuilder<AppVersion> builder)
        {
            builder.HasKey(t => t.Id);

            builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

            builder.Property(t => t.AppType).HasEnumConversion(55);
            builder.Property(t => t.DeviceType).HasEnumConversion(55);
            builder.Property(t => t.Changelog).HasJsonbClassConversion<List<ChangelogItem>>();
        }
    }
}
