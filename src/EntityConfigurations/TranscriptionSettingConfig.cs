/*
 * Maps TranscriptionSetting, which holds realtime and batch provider and model choices plus Redact
 * and Keyterms lists for one scope within a tenant. At most one row per scope may be live.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TranscriptionSettingConfig : IEntityTypeConfiguration<TranscriptionSetting>
{
    public void Configure(EntityTypeBuilder<TranscriptionSetting> builder)
    {
        // Besides the Id key, the scope index below only counts rows whose is_deleted column is
        // false. That filter is raw SQL, so renaming the column means changing the filter text as
        // well.
        builder.HasKey(t => t.Id);

        // Partial unique index — multiple soft-deleted rows per scope are fine.
        builder.HasIndex(t => new { t.TenantCode, t.ScopeType, t.ScopeId }, "ux_transcription_settings_scope")
            .IsUnique()
            .HasFilter("is_deleted = false")
            .HasDatabaseName("ux_transcription_settings_scope");

        // ScopeType goes through HasEnumConversion with 55, and ScopeId is required, so every row
        // names a full scope for the unique index.
        builder.Property(t => t.ScopeType).HasEnumConversion<TranscriptionSettingScope>(55);
        builder.Property(t => t.ScopeId).HasMaxLength(TranscriptionSetting.ScopeIdMaxLength).IsRequired();
        // The length limits come from constants on TranscriptionSetting, so the entity and the
        // schema share one value. Changing a constant needs a new migration.
        builder.Property(t => t.RealtimeProvider).HasMaxLength(TranscriptionSetting.ProviderMaxLength);
        builder.Property(t => t.RealtimeModel).HasMaxLength(TranscriptionSetting.ModelMaxLength);
        builder.Property(t => t.BatchProvider).HasMaxLength(TranscriptionSetting.ProviderMaxLength);
        builder.Property(t => t.BatchModel).HasMaxLength(TranscriptionSetting.ModelMaxLength);
        // Redact and Keyterms are string lists, each written whole through
        // HasJsonbClassConversion.
        builder.Property(t => t.Redact).HasJsonbClassConversion<List<string>>();
        builder.Property(t => t.Keyterms).HasJsonbClassConversion<List<string>>();
    }
}
