/*
 * Maps TenantCallSetting with a key on Id. Its LocalNumbers list is stored through
 * HasJsonbClassConversion.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.LocalNumbers;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TenantCallSettingConfig : IEntityTypeConfiguration<TenantCallSetting>
{
    public void Configure(EntityTypeBuilder<TenantCallSetting> builder)
    {
        builder.HasKey(t => t.Id);
		
		// There is no IsUnique call, so EF Core creates this index as non-unique, like the other
		// Id and TenantCode indexes.
		builder.HasIndex(i => new {i.Id, i.TenantCode});
		
        builder.Property(t => t.LocalNumbers)
            .HasJsonbClassConversion<List<LocalNumber>>();
    }
}
