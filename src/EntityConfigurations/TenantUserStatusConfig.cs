/*
 * Maps TenantUserStatus with a key on Id and a lookup index on tenant and name. Name, Colour and
 * SortOrder are required columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

/// <summary>
/// Per-tenant library of agent availability statuses.
/// </summary>
public class TenantUserStatusConfig : IEntityTypeConfiguration<TenantUserStatus>
{
    public void Configure(EntityTypeBuilder<TenantUserStatus> builder)
    {
        builder.HasKey(t => t.Id);

        // Full (non-partial), non-unique lookup index.
        builder.HasIndex(t => new { t.TenantCode, t.Name });

        // The tenant and name index is not unique, so one tenant may hold two statuses with the
        // same name. Name is capped at 128 and Colour at 32.
        builder.Property(t => t.Name)
            .HasMaxLength(128)
            .IsRequired();

        builder.Property(t => t.Colour)
            .HasMaxLength(32)
            .IsRequired();

        // SortOrder must be set on every row.
        builder.Property(t => t.SortOrder)
            .IsRequired();
    }
}
