/*
 * Reshapes the PostgreSQL schema through Entity Framework Core migrations. Up moves notes out of a
 * column on call_records into their own notes table, with links to call records, contacts and
 * users, and renames license to licenses together with its key and index. Down undoes these steps
 * in reverse order. Both methods drop the license primary key before renaming the table, then add
 * it back under the name that matches the new table name, so key and table names stay paired.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230818100000_note")]
    public partial class note : Migration
    {
        /// <summary>
        /// The steps run in the order written, and later steps refer to names that earlier steps
        /// create.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The reverse of Down: notes get a table of their own instead of the call record's
            // note column, and license takes the plural name with its key and index.
            migrationBuilder.DropPrimaryKey(
                name: "pk_license",
                table: "license");

            // Dropping the column discards any note data it held; nothing here copies that data
            // into the new notes table.
            migrationBuilder.DropColumn(
                name: "note",
                table: "call_records");

            migrationBuilder.RenameTable(
                name: "license",
                newName: "licenses");

            // Runs after the table rename, so the index is looked up on "licenses".
            migrationBuilder.RenameIndex(
                name: "ix_license_id_tenant_code",
                table: "licenses",
                newName: "ix_licenses_id_tenant_code");

            migrationBuilder.AddPrimaryKey(
                name: "pk_licenses",
                table: "licenses",
                column: "id");

            // The three link columns are nullable, so a note may be tied to any subset of call
            // record, contact and author. Each referenced table must already exist when this runs.
            migrationBuilder.CreateTable(
                name: "notes",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    author_user_id = table.Column<string>(type: "text", nullable: true),
                    contact_id = table.Column<string>(type: "text", nullable: true),
                    call_record_id = table.Column<string>(type: "text", nullable: true),
                    title = table.Column<string>(type: "text", nullable: true),
                    html_text = table.Column<string>(type: "text", nullable: true),
                    markdown_text = table.Column<string>(type: "text", nullable: true),
                    plain_text = table.Column<string>(type: "text", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_notes", x => x.id);
                    // Cascade means deleting a call record also deletes its notes; the contact and
                    // user keys below behave the same way.
                    table.ForeignKey(
                        name: "fk_notes_call_records_call_record_id",
                        column: x => x.call_record_id,
                        principalTable: "call_records",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "fk_notes_contacts_contact_id",
                        column: x => x.contact_id,
                        principalTable: "contacts",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    table.ForeignKey(
                        name: "fk_notes_users_user_id",
                        column: x => x.author_user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Each foreign key column gets its own index, which supports looking up notes by
            // author, call record or contact.
            migrationBuilder.CreateIndex(
                name: "ix_notes_author_user_id",
                table: "notes",
                column: "author_user_id");

            migrationBuilder.CreateIndex(
                name: "ix_notes_call_record_id",
                table: "notes",
                column: "call_record_id");

            migrationBuilder.CreateIndex(
                name: "ix_notes_contact_id",
                table: "notes",
                column: "contact_id");

            // Composite index over id and tenant_code, matching the one licenses has.
            migrationBuilder.CreateIndex(
                name: "ix_notes_id_tenant_code",
                table: "notes",
                columns: new[] { "id", "tenant_code" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its rows, foreign keys and indexes.
            migrationBuilder.DropTable(
                name: "notes");

            migrationBuilder.DropPrimaryKey(
                name: "pk_licenses",
                table: "licenses");

            migrationBuilder.RenameTable(
                name: "licenses",
                newName: "license");

            // Uses the old table name because the table was renamed just above.
            migrationBuilder.RenameIndex(
                name: "ix_licenses_id_tenant_code",
                table: "license",
                newName: "ix_license_id_tenant_code");

            // Re-adds the column empty; rows from the dropped notes table are not copied back into
            // it.
            migrationBuilder.AddColumn<string>(
                name: "note",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            // Added last, under the singular name, once the table has its old name again.
            migrationBuilder.AddPrimaryKey(
                name: "pk_license",
                table: "license",
                column: "id");
        }
    }
}
