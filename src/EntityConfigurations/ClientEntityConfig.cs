/*
 * Maps the Client entity: its key, a tenant index, enum properties, nested CRM, VoIP, SIP and
 * license details, and the ZitadelOrganizationId and access-state columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Client;
using CYVITIX.Service.Datastore.Postgres.Models.Management;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class ClientEntityConfig : IEntityTypeConfiguration<Client>
{
    public void Configure(EntityTypeBuilder<Client> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        builder.Property(t => t.ClientType).HasEnumConversion<Enums.ClientType>();
        builder.Property(t => t.CRMDetails).HasJsonbClassConversion<CRMInfo>();
        builder.Property(t => t.VoipDetails).HasJsonbClassConversion<VoipInfo>();
        builder.Property(t => t.SipInfo).HasJsonbClassConversion<SipInfo>();
        builder.Property(t => t.LicenseInfo).HasJsonbClassConversion<LicenseInfo>();
        builder.Property(t => t.ProductLicenses).HasJsonbClassConversion<ProductLicenseInfo>();
        builder.Property(t => t.EmailProvider).HasEnumConversion<Enums.EmailProvider>();

        builder.Property(t => t.ZitadelOrganizationId)
            .HasMaxLength(32);

        // The filter names the database column, so it depends on ZitadelOrganizationId being
        // stored as zitadel_organization_id. The index covers only clients that have an
        // organization id, and it is not unique.
        builder.HasIndex(t => t.ZitadelOrganizationId)
            .HasDatabaseName("ix_clients_zitadel_organization_id")
            .HasFilter("zitadel_organization_id IS NOT NULL");

        builder.Property(t => t.ZitadelSyncStatus)
            .HasEnumConversion<Enums.ZitadelSyncStatus>(32);

        // EF Core leaves a property that still holds its CLR default out of the INSERT, and the
        // database then supplies Active. A new Client whose AccessStatus holds the enum's zero
        // value is therefore stored as Active.
        builder.Property(t => t.AccessStatus)
            .HasEnumConversion<Enums.ClientAccessStatus>(32)
            .HasDefaultValue(Enums.ClientAccessStatus.Active);

        builder.Property(t => t.DeactivatedBy)
            .HasMaxLength(55);

        builder.Property(t => t.DeactivationReason)
            .HasMaxLength(500);
    }
}
