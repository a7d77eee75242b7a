using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

/// <summary>
/// Entity Framework configuration for the UserActivePeriod entity.
/// Defines the key and indexes.
/// </summary>
public class UserActivePeriodConfig : IEntityTypeConfiguration<UserActivePeriod>
{
    public void Configure(EntityTypeBuilder<UserActivePeriod> builder)
    {
        // Indexes below are lookups only; none enforce uniqueness, so overlapping sessions are
        // allowed.
        builder.HasKey(t => t.Id);

        // Index for sessions by user and start time
        builder.HasIndex(t => new { t.TenantCode, t.UserId, t.SessionStart });
        
        // Index for active periods by user and status
        builder.HasIndex(t => new { t.TenantCode, t.UserId, t.IsActive });
        
        // Index for session start queries
        builder.HasIndex(t => t.SessionStart);
        
        // Index for session end queries
        builder.HasIndex(t => t.SessionEnd);
        
        // Index for tenant-based queries
        builder.HasIndex(t => t.TenantCode);
    }
}
