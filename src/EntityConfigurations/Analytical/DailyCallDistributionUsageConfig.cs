/*
 * Maps daily call distribution counts for EF Core, with a surrogate Id key. A row is identified by
 * tenant, dimension type, dimension key and date. Both dimension columns are required and have
 * bounded lengths.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class DailyCallDistributionUsageConfig : IEntityTypeConfiguration<DailyCallDistributionUsage>
{
    public void Configure( EntityTypeBuilder<DailyCallDistributionUsage> builder )
    {
        builder.HasKey( t => t.Id );

        // One row per tenant, dimension type, dimension key and date; a duplicate of all four is
        // rejected.
        builder.HasIndex( t => new
        {
            t.TenantCode,
            t.DimensionType,
            t.DimensionKey,
            t.Date
        } ).IsUnique( true );

        builder.HasIndex( t => t.Date );

        builder.HasIndex( t => new
               {
                   t.TenantCode,
                   t.Date
               }
        );

        // DimensionType is required and limited to 32 characters, and DimensionKey below allows up
        // to 256.
        builder.Property( t => t.DimensionType )
               .HasMaxLength( 32 )
               .IsRequired();

        builder.Property( t => t.DimensionKey )
               .HasMaxLength( 256 )
               .IsRequired();
    }
}
