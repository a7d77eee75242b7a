/*
 * An Entity Framework Core migration on the next_steps table. Up renames two columns in place, so
 * their stored values are kept, and then adds an is_completed flag. Down reverses each step in the
 * opposite order, restoring the earlier schema.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20250724071111_addedIsCompleteToNextSteps")] 
    public partial class addedIsCompleteToNextSteps : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming rather than dropping and re-adding keeps every existing value in these
            // columns.
            migrationBuilder.RenameColumn(
                name: "s_object",
                table: "next_steps",
                newName: "s_object_type");

            migrationBuilder.RenameColumn(
                name: "record_id",
                table: "next_steps",
                newName: "s_object_id");

            // Every existing row gets false here, so steps already in the table read as not
            // completed; the column stays nullable, as the next step's bool? declares it.
            migrationBuilder.AddColumn<bool>(
                name: "is_completed",
                table: "next_steps",
                type: "boolean",
                nullable: true,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every completion flag recorded since Up ran; the
            // rollback has no way to restore them.
            migrationBuilder.DropColumn(
                name: "is_completed",
                table: "next_steps");

            // These renames restore the old column names, so the earlier model's mapping lines up
            // with the table again.
            migrationBuilder.RenameColumn(
                name: "s_object_type",
                table: "next_steps",
                newName: "s_object");

            migrationBuilder.RenameColumn(
                name: "s_object_id",
                table: "next_steps",
                newName: "record_id");
        }
    }
}
