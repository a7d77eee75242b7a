/*
 * Maps TenantPhoneNumber. It sets a key on Id, a unique Id and TenantCode index, length limits on
 * the number and route destination, and an enum conversion for the usage type. PbxSyncInfo is kept
 * through a class conversion.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TenantPhoneNumbersConfig : IEntityTypeConfiguration<TenantPhoneNumber>
{
    public void Configure(EntityTypeBuilder<TenantPhoneNumber> builder)
    {
        builder.HasKey(t => t.Id);

        // Id is the key, so every Id and TenantCode pair is already distinct, and marking this
        // index unique adds no new limit on rows.
        builder.HasIndex(i => new {i.Id, i.TenantCode}).IsUnique(true);
        builder.Property(e => e.RouteDestinationId).HasMaxLength(128);
        // UsedByType is converted from PhoneNumberUsageType by HasEnumConversion. It is given the
        // same 55 that PhoneNumber uses as its length limit.
        builder.Property(t => t.UsedByType).HasEnumConversion<PhoneNumberUsageType>(55);
        builder.Property(t => t.PhoneNumber).IsRequired().HasMaxLength(55);
        builder.Property(t => t.PbxSyncInfo).HasJsonbClassConversion<PbxSyncInfo>();
    }
}
