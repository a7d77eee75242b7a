/*
 * Defines an Entity Framework Core migration for PostgreSQL that creates the
 * transcription_settings table, holding one settings row per company_id. Up builds the table with
 * column types, lengths and database defaults, adds its primary key, a cascading foreign key to
 * courts and a unique index on company_id. Down reverses it by dropping the table.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <inheritdoc />
[DbContext(typeof(CyvitixDbContext))]
[Migration("20261111204649_AddTranscriptionSettings")]
public partial class AddTranscriptionSettings : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Non-nullable columns with a defaultValue get a database default, so an insert that omits
        // them stores that value; for example, primary_language becomes "en-AU", which fits its
        // 10-character limit. created_at and modified_at have no default, so every insert must
        // supply them. keyword_list is the only nullable column. PostgreSQL rejects strings longer
        // than the declared character varying length.
        migrationBuilder.CreateTable(
            name: "transcription_settings",
            columns: table => new
            {
                id = table.Column<Guid>(type: "uuid", nullable: false),
                company_id = table.Column<Guid>(type: "uuid", nullable: false),
                primary_language = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false, defaultValue: "en-AU"),
                secondary_language = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false, defaultValue: "es-ES"),
                enable_translation = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                enable_keyword_logging = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                keyword_list = table.Column<string>(type: "text", nullable: true),
                enable_batch_transcription = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true),
                enable_enhanced_phonemes = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                enable_sentiment_analysis = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                enable_entity_detection = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                enable_summarisation = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                enable_automated_tagging = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                enable_call_insights = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                enable_diarization = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true),
                max_speakers = table.Column<int>(type: "integer", nullable: false, defaultValue: 5),
                enable_copy_transcript_to_blob = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                totp_verification_enabled = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true),
                totp_digit_count = table.Column<int>(type: "integer", maxLength: 3, nullable: false, defaultValue: 15),
                totp_validity_period = table.Column<TimeSpan>(type: "interval", nullable: false, defaultValue: new TimeSpan(1, 28, 20, 0, 0)),
                password_verification_enabled = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true),
                blob_storage_url = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: false, defaultValue: ""),
                retry_policy_count = table.Column<int>(type: "integer", nullable: false, defaultValue: 10),
                retry_policy_interval_in_seconds = table.Column<int>(type: "integer", maxLength: 10, nullable: false, defaultValue: 35),
                gdpr_audit_retention_in_days = table.Column<int>(type: "integer", maxLength: 4, nullable: false, defaultValue: 360),
                created_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                modified_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
            },
            constraints: table =>
            {
                // The key is id alone, and id has no database default, so each inserted row needs
                // its own Guid value.
                table.PrimaryKey("PK_transcription_settings", x => x.id);
                // company_id must match an existing courts.id, or the insert fails. Deleting a
                // courts row also deletes the settings row that references it.
                table.ForeignKey(
                    name: "FK_transcription_settings_courts_company_id",
                    column: x => x.company_id,
                    principalTable: "courts",
                    principalColumn: "id",
                    onDelete: ReferentialAction.Cascade);
            });

        // The unique index makes each company_id appear at most once, so a second settings row for
        // the same company fails with a unique violation.
        migrationBuilder.CreateIndex(
            name: "IX_transcription_settings_company_id",
            table: "transcription_settings",
            column: "company_id",
            unique: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping the table also removes its rows, index and constraints. Running Up again
        // recreates the table empty, so stored settings are not restored.
        migrationBuilder.DropTable(
            name: "transcription_settings");
    }
}
