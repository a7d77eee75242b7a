/*
 * Maps notes that a user writes about a target, which is identified by type and id. Every lookup
 * index is scoped by tenant, and each note is tied to its author.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

/// <summary>
/// EF configuration for <see cref="TargetNote"/>, mapped explicitly to the target_notes table.
/// </summary>
public class TargetNoteConfig : IEntityTypeConfiguration<TargetNote>
{
    public void Configure(EntityTypeBuilder<TargetNote> builder)
    {
        builder.ToTable("target_notes");

        builder.HasKey(t => t.Id);

        // Both indexes start with TenantCode, which serves tenant-filtered lookups of all notes on
        // one target or all notes by one author.
        builder.HasIndex(t => new { t.TenantCode, t.TargetType, t.TargetId });
        builder.HasIndex(t => new { t.TenantCode, t.AuthorUserId });

        builder.Property(t => t.AuthorUserId)
            .HasMaxLength(128)
            .IsRequired();

        builder.Property(t => t.TargetId)
            .HasMaxLength(128)
            .IsRequired();

        builder.Property(t => t.Body)
            .IsRequired();

        builder.Property(t => t.RemoteId)
            .HasMaxLength(255);

        builder.Property(t => t.TargetType)
            .HasEnumConversion<Enums.NoteTargetType>(55);

        // Restrict blocks deleting a user who still has notes, so those notes must be removed or
        // reassigned first.
        builder.HasOne(t => t.Author)
            .WithMany(u => u.TargetNotes)
            .HasForeignKey(t => t.AuthorUserId)
            .OnDelete(DeleteBehavior.Restrict);
    }
}
