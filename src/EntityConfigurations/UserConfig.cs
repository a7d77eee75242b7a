/*
 * Maps User for EF Core with an Id primary key. User is the principal of one-to-many links to hunt
 * group members, call events, call records, questions and next steps, each joined through that
 * child's UserId. Name, email and username columns get length limits. Licence type, role and sync
 * status go through the project's enum conversion helper. The auth info, preferences, status, PBX
 * details, VoIP details and feature list are stored through the project's JSONB conversion helper.
 * ZitadelUserId gets a partial index covering only rows where it is set.
 */
using System.Collections.Generic;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.User;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class UserConfig : IEntityTypeConfiguration<User>
{
    public void Configure( EntityTypeBuilder<User> builder )
    {
        // Unique key
        builder.HasKey(i => i.Id );
        // Non-unique index on Id with TenantCode, for lookups that filter by tenant as well as Id.
        builder.HasIndex(i => new { i.Id, i.TenantCode } ).IsUnique(false);

        // User 1 - Many HuntGroupMember
        builder.HasMany( p => p.HuntGroupMembers )
               .WithOne( p => p.User )
               .HasForeignKey( p => p.UserId );

        // User 1 - Many CallEvents
        builder.HasMany( p => p.CallEvents )
               .WithOne( p => p.User )
               .HasForeignKey( p => p.UserId );

        // User 1 - Many CallRecord
        builder.HasMany( t => t.CallRecords )
               .WithOne( t => t.User )
               .HasForeignKey( t => t.UserId );

        // Property Mapping
        builder.Property( p => p.DisplayName ).HasMaxLength( 255 );
        builder.Property( p => p.FirstName ).HasMaxLength( 55 );
        builder.Property( p => p.LastName ).HasMaxLength( 55 );
        builder.Property( p => p.Email ).HasMaxLength( 128 );
        builder.Property( p => p.Username ).HasMaxLength( 128 );

        // LicenseType and Role below both pass 128 to the project's HasEnumConversion extension.
        builder.Property(p => p.LicenseType)
               .HasEnumConversion(128);

        builder.Property(p => p.Role)
               .HasEnumConversion(128);

        // Each of these properties is a whole object stored through the project's JSONB conversion
        // helper with its own target type; changing one of those types changes the stored shape.
        builder.Property( p => p.AuthInfo ).HasJsonbClassConversion<AuthInfo>();
        builder.Property( p => p.Preferences ).HasJsonbClassConversion<UserPreferences>();
        builder.Property( p => p.UserStatus ).HasJsonbClassConversion<UserStatus>();
        builder.Property( p => p.PbxUserDetails ).HasJsonbClassConversion<PbxUserDetails>();
        builder.Property( p => p.VoipUserDetails ).HasJsonbClassConversion<VoipUserDetails>();
        // The features list is stored as one JSONB value rather than as a child table.
        builder.Property( p => p.Features ).HasJsonbClassConversion<List<string>>();

        builder.HasMany(qs => qs.Questions)
               .WithOne(t => t.User)
               .HasForeignKey(t => t.UserId);

        builder.HasMany(qs => qs.NextSteps)
               .WithOne(t => t.User)
               .HasForeignKey(t => t.UserId);

        builder.Property( p => p.ZitadelUserId ).HasMaxLength( 32 );
        // The filter is raw SQL naming the column zitadel_user_id, so it must match the actual
        // column name; only rows with a value are indexed.
        builder.HasIndex( p => p.ZitadelUserId )
               .HasDatabaseName( "ix_users_zitadel_user_id" )
               .HasFilter( "zitadel_user_id IS NOT NULL" );

        // 32 is the argument passed to HasEnumConversion for the sync status.
        builder.Property( p => p.ZitadelSyncStatus )
               .HasEnumConversion( 32 );
    }
}
