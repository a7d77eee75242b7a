/*
 * Maps UserNotification for EF Core under an Id key, with a non-unique index on Id and TenantCode.
 * The notification type goes through the project's enum conversion helper. Content is stored as a
 * string dictionary through its JSONB helper. Each notification belongs to one User.
 */
using System.Collections.Generic;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class UserNotificationConfig : IEntityTypeConfiguration<UserNotification>
{
    public void Configure( EntityTypeBuilder<UserNotification> builder )
    {
        // Unique key
        builder.HasKey(t => t.Id);
        builder.HasIndex(t => new { t.Id, t.TenantCode } ).IsUnique(false);

        builder.Property(t => t.NotificationType)
               .HasEnumConversion(55);

        // Content is kept as one string-to-string dictionary value, so it can hold any set of
        // keys.
        builder.Property(t => t.Content)
               .HasJsonbClassConversion<Dictionary<string, string>>();

        // No delete behaviour is set, so EF Core's convention for this relationship decides what
        // happens on user deletion.
        builder.HasOne(t => t.User)
               .WithMany(t => t.UserNotifications)
               .HasForeignKey(t => t.UserId);
    }

}
