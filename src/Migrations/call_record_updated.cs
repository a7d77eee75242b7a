using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230919105132_call_record_updated")]
    public partial class call_record_updated : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the constraint and its index go; the note.call_record_id column stays, so notes
            // keep their stored ids with no database link to call records.
            migrationBuilder.DropForeignKey(
                name: "fk_note_call_records_call_record_id",
                table: "note");

            // These drops run before the new columns are added and nothing copies their rows into
            // call_records, so existing child data is gone once Up runs.
            migrationBuilder.DropTable(
                name: "call_record_action_items");

            migrationBuilder.DropTable(
                name: "call_record_audit_events");

            migrationBuilder.DropTable(
                name: "call_record_bookmarks");

            migrationBuilder.DropTable(
                name: "call_record_conference_progress_events");

            migrationBuilder.DropTable(
                name: "call_record_progress_events");

            migrationBuilder.DropIndex(
                name: "ix_note_call_record_id",
                table: "note");

            // Nullable so existing call_records rows can take the column without a default; they
            // read as null, not an empty JSON array.
            migrationBuilder.AddColumn<string>(
                name: "action_items",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "audit_events",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "bookmarks",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "call_events",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "conference_call_events",
                table: "call_records",
                type: "jsonb",
                nullable: true);
        }
    }
}
