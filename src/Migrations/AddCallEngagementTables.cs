using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddCallEngagementTables : Migration
    {
        /// <summary>
        /// Rolls the schema back to one engagement results table per analysis. Rows in the dropped
        /// tables are deleted and are not copied into the recreated table.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The four child tables are dropped before call_engagements, so nothing else in this
            // method still depends on it when it is dropped and rebuilt.
            migrationBuilder.DropTable(
                name: "call_engagement_events");

            migrationBuilder.DropTable(
                name: "call_engagement_jobs");

            migrationBuilder.DropTable(
                name: "call_engagement_moments");

            migrationBuilder.DropTable(
                name: "call_engagement_windows");

            // The table name is reused, so the current call_engagements must be dropped before the
            // older single-table shape can be created under the same name.
            migrationBuilder.DropTable(
                name: "call_engagements");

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
                    // id is the only key. Uniqueness across tenant, call and version comes from
                    // the index below.
                    table.PrimaryKey("pk_call_engagements", x => x.id);
                });

            // After this index exists, each tenant, call and analysis version can have only one
            // row, and a second insert with the same three values is rejected. Creation cannot
            // fail on duplicates because the table was created empty just above.
            migrationBuilder.CreateIndex(
                name: "ix_call_engagements_tenant_code_call_id_analysis_version",
                table: "call_engagements",
                columns: new[] { "tenant_code", "call_id", "analysis_version" },
                unique: true);
        }
    }
}
