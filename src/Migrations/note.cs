using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class note : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "notes");

            // The primary key is dropped before the rename and recreated at the end under the
            // singular name, so the constraint name follows the table name.
            migrationBuilder.DropPrimaryKey(
                name: "pk_licenses",
                table: "licenses");

            migrationBuilder.RenameTable(
                name: "licenses",
                newName: "license");

            // After the rename the index lives on "license", so it is addressed there.
            migrationBuilder.RenameIndex(
                name: "ix_licenses_id_tenant_code",
                table: "license",
                newName: "ix_license_id_tenant_code");

            // The restored column is nullable, so existing rows get null.
            migrationBuilder.AddColumn<string>(
                name: "note",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddPrimaryKey(
                name: "pk_license",
                table: "license",
                column: "id");
        }
    }
}
