/*
 * Maps SharingRequest with Id as the key, a non-unique index on Id and TenantCode, and two
 * structured properties.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class SharingRequestConfig : IEntityTypeConfiguration<SharingRequest>
{
	public void Configure(EntityTypeBuilder<SharingRequest> builder)
	{
		builder.HasKey(x => x.Id);

		builder.HasIndex(x => new { x.Id, x.TenantCode })
			.IsUnique(false);

		// Both properties go through one extension, so a change to that extension changes how both
		// are stored.
		builder.Property(x => x.AccessInfo)
			.HasJsonbClassConversion();

		builder.Property(x => x.Bookmarks)
			.HasJsonbClassConversion();
    }
}
