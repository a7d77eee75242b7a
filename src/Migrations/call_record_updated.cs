/*
 * Reshapes the database so a call record keeps its action items, audit events, bookmarks, progress
 * events and note as nullable jsonb columns on call_records instead of in child tables. It also
 * reworks the note table and re-creates its contact link. The steps run in order: links into
 * call_records go first, then the child tables and indexes, then the new columns.
 */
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
            // This link has to go before call_records changes shape, and its index is dropped
            // further down.
            migrationBuilder.DropForeignKey(
                name: "fk_note_call_records_call_record_id",
                table: "note");

            // No rows are copied from these tables into the jsonb columns added below, so their
            // contents go with them.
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

            // Each new collection column is nullable, so existing call_records rows start with
            // null here rather than an empty array.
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

            // The note table takes the shape of the Note model: the user_id link and the
            // tenant_code column that note_removed and note left are dropped, the author is no
            // longer a key and a contact's deletion no longer cascades to its notes. The call
            // record's own note goes back into a jsonb column, as its other collections do.
            migrationBuilder.DropForeignKey(
                name: "fk_note_users_user_id",
                table: "note");

            // The contact link is dropped here and re-added below because its delete behaviour can
            // only change by re-creating the constraint.
            migrationBuilder.DropForeignKey(
                name: "fk_note_contacts_contact_id",
                table: "note");

            migrationBuilder.DropIndex(
                name: "ix_note_user_id",
                table: "note");

            // The user_id index was removed just above, before this column is dropped.
            migrationBuilder.DropColumn(
                name: "user_id",
                table: "note");

            migrationBuilder.DropColumn(
                name: "tenant_code",
                table: "note");

            // remote_id is nullable text, so notes already in the table get null.
            migrationBuilder.AddColumn<string>(
                name: "remote_id",
                table: "note",
                type: "text",
                nullable: true);

            // With no onDelete argument, the constraint has no referential action, so deleting a
            // contact that still has notes raises an error.
            migrationBuilder.AddForeignKey(
                name: "fk_note_contacts_contact_id",
                table: "note",
                column: "contact_id",
                principalTable: "contacts",
                principalColumn: "id");

            // This column named note belongs to call_records, not to the note table.
            migrationBuilder.AddColumn<string>(
                name: "note",
                table: "call_records",
                type: "jsonb",
                nullable: true);
        }
    }
}
