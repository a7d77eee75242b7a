/*
 * Creates, as an Entity Framework Core migration, the Postgres table that stores transcription
 * settings per scope, and removes it again on rollback. Each row carries realtime and batch
 * provider and model names, nullable option flags, two jsonb columns, audit fields and a
 * soft-delete marker. Up builds the table first and then the filtered unique index on it; Down
 * drops the whole table.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

[DbContext(typeof(CyvitixDbContext))]
[Migration("20261111204649_AddTranscriptionSettings")]
public partial class AddTranscriptionSettings : Migration
{
    /// <summary>
    /// The table must exist before the index is created, because the index names its columns.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The redact and keyterms columns are strings on the C# side but jsonb in Postgres, so any
        // value written to them must be valid JSON or the insert fails.
        migrationBuilder.CreateTable(
            name: "transcription_settings",
            columns: table => new
            {
                id = table.Column<Guid>(type: "uuid", nullable: false),
                scope_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                scope_id = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                realtime_provider = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                realtime_model = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                batch_provider = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                batch_model = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                punctuate = table.Column<bool>(type: "boolean", nullable: true),
                utterances = table.Column<bool>(type: "boolean", nullable: true),
                profanity_filter = table.Column<bool>(type: "boolean", nullable: true),
                numerals = table.Column<bool>(type: "boolean", nullable: true),
                filler_words = table.Column<bool>(type: "boolean", nullable: true),
                redact = table.Column<string>(type: "jsonb", nullable: true),
                keyterms = table.Column<string>(type: "jsonb", nullable: true),
                tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
            },
            constraints: table =>
            {
                // The key is the id column alone, and the column has no default value, so every
                // insert has to supply its own uuid.
                table.PrimaryKey("pk_transcription_settings", x => x.id);
            });

        // The index covers only rows that are not soft-deleted. A deleted row for tenant A, scope
        // "user", id "42" therefore does not block a new live row for the same scope, but a second
        // live row is rejected. Postgres treats nulls in a unique index as distinct, so rows whose
        // tenant_code is null never collide with one another.
        migrationBuilder.CreateIndex(
            name: "ux_transcription_settings_scope",
            table: "transcription_settings",
            columns: new[] { "tenant_code", "scope_type", "scope_id" },
            unique: true,
            filter: "is_deleted = false");
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Dropping the table also removes its index and deletes every stored settings row.
        migrationBuilder.DropTable(
            name: "transcription_settings");
    }
}
