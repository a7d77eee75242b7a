using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

[DbContext(typeof(CyvitixDbContext))]
[Migration("20260212100000_CallVideoDetails")]
public partial class CallVideoDetails : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.CreateTable(
            name: "call_video_details",
            columns: table => new
            {
                id = table.Column<Guid>(type: "uuid", nullable: false),
                call_id = table.Column<Guid>(type: "uuid", nullable: false),
                meeting_url = table.Column<string>(type: "character varying(2000)", maxLength: 2000, nullable: true),
                platform = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                bot_id = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                bot_status = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                has_transcript = table.Column<bool>(type: "boolean", nullable: false),
                has_video = table.Column<bool>(type: "boolean", nullable: false),
                video_url = table.Column<string>(type: "character varying(2000)", maxLength: 2000, nullable: true),
                sentiment = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                call_type = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                topics_discussed = table.Column<string>(type: "jsonb", nullable: true),
                participants = table.Column<string>(type: "jsonb", nullable: true),
                total_participants = table.Column<int>(type: "integer", nullable: true),
                engagement_processing_seconds = table.Column<double>(type: "double precision", nullable: true),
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
                table.PrimaryKey("pk_call_video_details", x => x.id);
                table.ForeignKey(
                    name: "fk_call_video_details_call_logs_call_id",
                    column: x => x.call_id,
                    principalTable: "call_logs",
                    principalColumn: "id",
                    onDelete: ReferentialAction.Cascade);
            });

        migrationBuilder.CreateIndex(
            name: "ix_call_video_details_call_id",
            table: "call_video_details",
            column: "call_id",
            unique: true);

        migrationBuilder.CreateIndex(
            name: "ix_call_video_details_id_tenant_code",
            table: "call_video_details",
            columns: new[] { "id", "tenant_code" });
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(
            name: "call_video_details");
    }
}
