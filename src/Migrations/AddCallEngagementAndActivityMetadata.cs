/*
 * Defines an Entity Framework Core migration for PostgreSQL. Up creates the call_engagements table
 * with a unique lookup index, then adds a nullable jsonb metadata column and a composite index to
 * the existing call_activity_messages table. Down reverses each of these changes, which returns
 * the schema to its earlier shape. The Migration attribute's identifier orders this migration
 * among the others applied to the same database context.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20261013120000_AddCallEngagementAndActivityMetadata")]
    public partial class AddCallEngagementAndActivityMetadata : Migration
    {
        /// <summary>
        /// Runs when the migration is applied. The new table comes first, and the later steps
        /// change only call_activity_messages, so no step depends on another.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The first, single-table shape of call_engagements; AddCallEngagementTables replaces it.
            migrationBuilder.CreateTable(
                name: "call_engagements",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    organization_id = table.Column<Guid>(type: "uuid", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: false),
                    call_id = table.Column<double>(type: "double precision", nullable: false),
                    analysis_version = table.Column<int>(type: "integer", nullable: false),
                    bucket_sec = table.Column<double>(type: "double precision", nullable: true),
                    candidate_count = table.Column<int>(type: "integer", nullable: false),
                    accepted_candidate_count = table.Column<int>(type: "integer", nullable: false),
                    audio_status = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: true),
                    video_status = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    summary = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    coach_summary = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    pcm_url = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    player_frames_url = table.Column<string>(type: "jsonb", nullable: true),
                    engagement_video_url = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    analysis_from = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    video_url = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    analyzed_video_url = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    waveform_url = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    waveform_available = table.Column<bool>(type: "boolean", nullable: false),
                    waveform_cached_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // Only id is the key, so the same call can still have several rows. The index
                    // below limits them to one per analysis version.
                    table.PrimaryKey("pk_call_engagements", x => x.id);
                });

            // Allows one row per tenant, call and analysis version. For example, a second row with
            // tenant_code "A", call_id 7 and analysis_version 1 is rejected, while the same call
            // with analysis_version 2 is accepted.
            migrationBuilder.CreateIndex(
                name: "ix_call_engagements_tenant_code_call_id_analysis_version",
                table: "call_engagements",
                columns: new[] { "tenant_code", "call_id", "analysis_version" },
                unique: true);

            // Because the column is nullable, existing rows get null and no default value is
            // needed.
            migrationBuilder.AddColumn<string>(
                name: "metadata",
                table: "call_activity_messages",
                type: "jsonb",
                nullable: true);

            // Non-unique composite index: several messages may share tenant, call, category and
            // start time. Down must drop it under exactly this name.
            migrationBuilder.CreateIndex(
                name: "ix_call_activity_messages_tenant_code_call_id_event_category_s",
                table: "call_activity_messages",
                columns: new[] { "tenant_code", "call_id", "event_category", "start_time_ms" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its primary key and unique index, so neither needs
            // its own drop step.
            migrationBuilder.DropTable(
                name: "call_engagements");

            // Removes the index added in Up by the same name.
            migrationBuilder.DropIndex(
                name: "ix_call_activity_messages_tenant_code_call_id_event_category_s",
                table: "call_activity_messages");

            // Discards any metadata values stored since Up ran. They cannot be recovered by
            // running Up again.
            migrationBuilder.DropColumn(
                name: "metadata",
                table: "call_activity_messages");
        }
    }
}
