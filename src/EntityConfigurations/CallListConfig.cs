/*
 * Configures CallList with an Id key, a non-unique index on Id and TenantCode, and three optional
 * collection properties stored through HasJsonbClassConversion.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CallListConfig : IEntityTypeConfiguration<CallList>
{
    public void Configure(EntityTypeBuilder<CallList> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        // An empty list is the column default, used when an insert supplies no value for the
        // property; UserIds and Filters below follow the same pattern.
        builder.Property(t => t.ContactIds)
            .HasJsonbClassConversion()
            .IsRequired(false)
            .HasDefaultValue(new List<string>());

        builder.Property(t => t.UserIds)
            .HasJsonbClassConversion()
            .IsRequired(false)
            .HasDefaultValue(new List<string>());

        builder.Property(t => t.Filters)
            .HasJsonbClassConversion()
            .IsRequired(false)
            .HasDefaultValue(new List<Models.CallList.FilterCriteria>());
    }
}
