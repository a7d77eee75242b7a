using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class addedRagTables : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Drops files before file_groups and vector_stores. If foreign keys link these tables,
            // keep this order, because PostgreSQL refuses to drop a table another table still
            // references.
            migrationBuilder.DropTable(
                name: "files");

            migrationBuilder.DropTable(
                name: "file_groups");

            migrationBuilder.DropTable(
                name: "vector_stores");
        }
    }
}
