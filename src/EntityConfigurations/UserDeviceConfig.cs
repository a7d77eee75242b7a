/*
 * Maps UserDevice for EF Core with an Id primary key and a globally unique DeviceId. Device and
 * app types go through the project's enum conversion helper. Devices belong to a User and
 * cascade-delete with it. Refresh tokens link to a device by its DeviceId value rather than by Id.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class UserDeviceConfig : IEntityTypeConfiguration<UserDevice>
{
    public void Configure( EntityTypeBuilder<UserDevice> builder )
    {
        // Unique key
        builder.HasKey(t => t.Id);
        builder.HasIndex(t => new { t.Id, t.TenantCode } ).IsUnique(false);
        // DeviceId is unique across all tenants, and the refresh-token link below depends on it.
        builder.HasIndex(t => t.DeviceId).IsUnique(true);

        builder.Property(t => t.DeviceType)
               .HasEnumConversion(55);

        builder.Property(t => t.AppType)
               .HasEnumConversion(55);

        // Deleting a user cascades to its devices, and from each device on to its refresh tokens.
        builder.HasOne(t => t.User)
               .WithMany(t => t.UserDevices)
               .HasForeignKey(t => t.UserId)
               .OnDelete(DeleteBehavior.Cascade);

        // HasPrincipalKey makes DeviceId an alternate key, so each refresh token's DeviceId holds
        // the device's DeviceId value, not its Id.
        builder.HasMany(t => t.RefreshTokens)
               .WithOne(r => r.Device)
               .HasForeignKey(r => r.DeviceId)
               .HasPrincipalKey(t => t.DeviceId)
               .OnDelete(DeleteBehavior.Cascade);
    }
}
