/*
 * Maps daily call outcome counts for EF Core under a surrogate Id key. A unique index allows one
 * row per tenant, outcome and date. Further indexes serve date and tenant-by-date queries.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class DailyCallOutcomeUsageConfig : IEntityTypeConfiguration<DailyCallOutcomeUsage>
{
    public void Configure( EntityTypeBuilder<DailyCallOutcomeUsage> builder )
    {
        builder.HasKey( t => t.Id );

        // The same outcome counted twice for one tenant on one day violates this unique index.
        builder.HasIndex( t => new
        {
            t.TenantCode,
            t.CallOutcome,
            t.Date
        } ).IsUnique( true );

        builder.HasIndex( t => t.Date );

        builder.HasIndex( t => new
               {
                   t.TenantCode,
                   t.Date
               }
        );

        // CallOutcome is a required string of up to 256 characters and is part of the unique key
        // above.
        builder.Property( t => t.CallOutcome )
               .HasMaxLength( 256 )
               .IsRequired();
    }
}
