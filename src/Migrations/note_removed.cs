/*
 * Moves the notes-to-users link off author_user_id onto a new nullable user_id column, and
 * restores the old link on rollback. Both directions drop the foreign key before touching its
 * index or column. Up never drops author_user_id, so Down can rebuild indexes and the key on it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230825091850_note_removed")]
    public partial class note_removed : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The new key added at the end of Up reuses this constraint name, so the old one must
            // be dropped first or the add would collide.
            migrationBuilder.DropForeignKey(
                name: "fk_notes_users_user_id",
                table: "notes");

            migrationBuilder.DropIndex(
                name: "ix_notes_author_user_id",
                table: "notes");

            migrationBuilder.DropIndex(
                name: "ix_notes_id_tenant_code",
                table: "notes");

            // Nullable with no default, so every existing note gets NULL here and starts with no
            // linked user.
            migrationBuilder.AddColumn<string>(
                name: "user_id",
                table: "notes",
                type: "text",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "ix_notes_user_id",
                table: "notes",
                column: "user_id");

            // No onDelete is given, so this defaults to no action; deleting a user no longer
            // cascades to notes.
            migrationBuilder.AddForeignKey(
                name: "fk_notes_users_user_id",
                table: "notes",
                column: "user_id",
                principalTable: "users",
                principalColumn: "id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "fk_notes_users_user_id",
                table: "notes");

            migrationBuilder.DropIndex(
                name: "ix_notes_user_id",
                table: "notes");

            // Dropping the column discards any user links written since Up ran; none are copied
            // back to author_user_id.
            migrationBuilder.DropColumn(
                name: "user_id",
                table: "notes");

            migrationBuilder.CreateIndex(
                name: "ix_notes_author_user_id",
                table: "notes",
                column: "author_user_id");

            migrationBuilder.CreateIndex(
                name: "ix_notes_id_tenant_code",
                table: "notes",
                columns: new[] { "id", "tenant_code" });

            // Restores the cascading delete that Up removed.
            migrationBuilder.AddForeignKey(
                name: "fk_notes_users_user_id",
                table: "notes",
                column: "author_user_id",
                principalTable: "users",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
