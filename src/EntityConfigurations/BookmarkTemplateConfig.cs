/*
 * Maps the BookmarkTemplate entity to its EF Core table: the primary key, a non-unique index on Id
 * with TenantCode, a one-to-many link to TeamBookmarkTemplates, and column lengths, nullability
 * and defaults. Enum properties pass through HasEnumConversion and structured properties through
 * HasJsonbClassConversion, both from the project's Extensions namespace. EF Core runs Configure
 * while it builds the model, so these settings shape migrations and queries alike.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class BookmarkTemplateConfig : IEntityTypeConfiguration<BookmarkTemplate>
{
    public void Configure(EntityTypeBuilder<BookmarkTemplate> builder)
    {
        builder.HasKey(t => t.Id);
        // IsUnique(false) keeps this index non-unique, since uniqueness already comes from the
        // primary key on Id.
        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        // Parent-Child relationship (OneToMany)
        builder.HasMany(t => t.TeamBookmarkTemplates).WithOne(t => t.BookmarkTemplate)
            .HasForeignKey(t => t.BookmarkTemplateId);

        builder.Property(t => t.Name).IsRequired().HasMaxLength(255);

        builder.Property(t => t.Colour).IsRequired(false).HasMaxLength(128);

        builder.Property(t => t.Icon).IsRequired(false).HasMaxLength(255);

        builder.Property(t => t.BookmarkType).HasEnumConversion(128);

        builder.Property(t => t.TriggeredBy).HasEnumConversion(128);

        builder.Property(t => t.Notify).HasJsonbClassConversion();

        builder.Property(t => t.Description)
            .IsRequired(false)
            .HasMaxLength(2000)
            .HasDefaultValue(null);

        // Int32.MaxValue as the length sets no practical cap, unlike the 2000 limit on
        // Description.
        builder.Property(t => t.Content)
            .IsRequired(false)
            .HasMaxLength(Int32.MaxValue)
            .HasDefaultValue(null);

        builder.Property(t => t.Actions).HasJsonbClassConversion();
        // The empty dictionary becomes the column default, and IsRequired(false) leaves the column
        // nullable, so rows may still hold null.
        builder.Property(t => t.ActionReferences)
            .HasJsonbClassConversion()
            .HasDefaultValue(new Dictionary<string, string>())
            .IsRequired(false);

        builder.Property(t => t.Triggers).HasJsonbClassConversion();

        builder.Property(t => t.BookmarkTriggers).HasJsonbClassConversion();

        builder.Property(t => t.AllTriggers).HasJsonbClassConversion();

        builder.Property(t => t.Visibility)
            .HasEnumConversion(55);

        builder.Property(t => t.IsArchived)
            .IsRequired()
            .HasDefaultValue(false);

        // On insert, EF Core leaves out a property that holds its CLR default, so in that case the
        // database supplies 1.
        builder.Property(t => t.CaptureLimit)
            .IsRequired()
            .HasDefaultValue<int?>(1);

        builder.Property(t => t.IsSystemDefined)
            .IsRequired()
            .HasDefaultValue(false);

        builder.Property(t => t.IsFavorite)
            .IsRequired()
            .HasDefaultValue(false);

        builder.Property(t => t.AdditionalSetting)
            .HasJsonbClassConversion();
    }
}
