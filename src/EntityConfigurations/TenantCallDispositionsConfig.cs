/*
 * Maps TenantCallDispositions, keyed on Id, with a non-unique index on Id and TenantCode.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Tenant;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TenantCallDispositionsConfig : IEntityTypeConfiguration<TenantCallDispositions>
{
    public void Configure(EntityTypeBuilder<TenantCallDispositions> builder)
    {
        builder.HasKey(t => t.Id);
		
		builder.HasIndex(i => new {i.Id, i.TenantCode})
			.IsUnique(false);
		
        // Dispositions goes through the HasJsonbClassConversion extension typed as
        // List<CallDisposition>. The whole list is read and written as one column value.
        builder.Property(t => t.Dispositions)
            .HasJsonbClassConversion<List<CallDisposition>>();
    }
}
