/*
 * Entity Framework Core migration for the Postgres context that renames the notes table to note
 * and adds a nullable text remote_id column to bookmark_templates. The rename carries the table's
 * indexes, primary key and three foreign keys over to names built on the new table name. Up drops
 * the keys, renames the table and indexes, adds the column, then recreates the keys. Down undoes
 * each step in the same drop, rename, re-add order, restoring the plural names. The id in the
 * Migration attribute fixes where this step sits among the context's other migrations.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230825094723_bookmarkTemplate_remoteId")]
    public partial class bookmarkTemplate_remoteId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign keys and primary key are dropped before the rename so they can be
            // recreated under names that match the new table. In Postgres, renaming a table leaves
            // its constraint names unchanged.
            migrationBuilder.DropForeignKey(
                "fk_notes_call_records_call_record_id",
                table: "notes");

            migrationBuilder.DropForeignKey(
                name: "fk_notes_contacts_contact_id",
                table: "notes");

            migrationBuilder.DropForeignKey(
                name: "fk_notes_users_user_id",
                table: "notes");

            migrationBuilder.DropPrimaryKey(
                    name: "pk_notes",
                    table: "notes");

            migrationBuilder.RenameTable(
                name: "notes",
                newName: "note");

            // Index renames name the table as "note" because the table has already been renamed by
            // this point.
            migrationBuilder.RenameIndex(
                name: "ix_notes_user_id",
                table: "note",
                newName: "ix_note_user_id");

            migrationBuilder.RenameIndex(
                name: "ix_notes_contact_id",
                table: "note",
                newName: "ix_note_contact_id");

            migrationBuilder.RenameIndex(
                name: "ix_notes_call_record_id",
                table: "note",
                newName: "ix_note_call_record_id");

            // Because the column is nullable, existing bookmark_templates rows receive null and no
            // default value is needed.
            migrationBuilder.AddColumn<string>(
                name: "remote_id",
                table: "bookmark_templates",
                type: "text",
                nullable: true);

            // The primary key is rebuilt on the same id column, with only its name changed.
            migrationBuilder.AddPrimaryKey(
                name: "pk_note",
                table: "note",
                column: "id");

            // With cascade, deleting a call record or a contact also deletes the notes that
            // reference it.
            migrationBuilder.AddForeignKey(
                name: "fk_note_call_records_call_record_id",
                table: "note",
                column: "call_record_id",
                principalTable: "call_records",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_note_contacts_contact_id",
                table: "note",
                column: "contact_id",
                principalTable: "contacts",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // With NoAction, the database refuses to delete a user while any note still references
            // that user through author_user_id.
            migrationBuilder.AddForeignKey(
                name: "fk_note_users_user_id",
                table: "note",
                column: "author_user_id",
                principalTable: "users",
                principalColumn: "id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down reverses Up: constraints under the singular names are dropped before the table
            // goes back to "notes".
            migrationBuilder.DropForeignKey(
                name: "fk_note_call_records_call_record_id",
                table: "note");

            migrationBuilder.DropForeignKey(
                name: "fk_note_contacts_contact_id",
                table: "note");

            migrationBuilder.DropForeignKey(
                name: "fk_note_users_user_id",
                table: "note");

            migrationBuilder.DropPrimaryKey(
                name: "pk_note",
                table: "note");

            // Dropping remote_id discards any values stored in that column.
            migrationBuilder.DropColumn(
                name: "remote_id",
                table: "bookmark_templates");

            migrationBuilder.RenameTable(
                name: "note",
                newName: "notes");

            // By this point the table is "notes" again, so the index renames name that table.
            migrationBuilder.RenameIndex(
                name: "ix_note_user_id",
                table: "notes",
                newName: "ix_notes_user_id");

            migrationBuilder.RenameIndex(
                name: "ix_note_contact_id",
                table: "notes",
                newName: "ix_notes_contact_id");

            migrationBuilder.RenameIndex(
                name: "ix_note_call_record_id",
                table: "notes",
                newName: "ix_notes_call_record_id");

            migrationBuilder.AddPrimaryKey(
                name: "pk_notes",
                table: "notes",
                column: "id");

            // The recreated keys keep the same columns and delete rules as in Up, so only the
            // names differ between the two directions.
            migrationBuilder.AddForeignKey(
                name: "fk_notes_call_records_call_record_id",
                table: "notes",
                column: "call_record_id",
                principalTable: "call_records",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_notes_contacts_contact_id",
                table: "notes",
                column: "contact_id",
                principalTable: "contacts",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "fk_notes_users_user_id",
                table: "notes",
                column: "author_user_id",
                principalTable: "users",
                principalColumn: "id",
                onDelete: ReferentialAction.NoAction);
        }
    }
}
