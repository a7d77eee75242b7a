/*
 * Maps TenantSettings with a key on Id and a non-unique Id and TenantCode index. Four structured
 * properties are each stored through HasJsonbClassConversion, so each one is saved and loaded as a
 * whole value.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TenantSettingsConfig : IEntityTypeConfiguration<TenantSettings>
{
    public void Configure(EntityTypeBuilder<TenantSettings> builder)
    {
        builder.HasKey(t => t.Id);
		
		builder.HasIndex(i => new {i.Id, i.TenantCode})
			.IsUnique(false);
		
        builder.Property(t => t.AiSettings)
            .HasJsonbClassConversion<AiSettings>();

        builder.Property(t => t.TenantCallSettings)
            .HasJsonbClassConversion<TenantCallSettings>();

        // OutboundCountryCode is a list of strings. Adding or removing one code rewrites the whole
        // stored list.
        builder.Property(t => t.OutboundCountryCode)
            .HasJsonbClassConversion<List<string>>();

        builder.Property(t => t.PbxDetails).HasJsonbClassConversion<PbxDetails>();
    }
}
