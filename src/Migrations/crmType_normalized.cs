/*
 * An Entity Framework Core migration that removes the crm_info column from tenant_settings when
 * applied, and re-creates it as a nullable PostgreSQL jsonb column when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;


#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20240813073006_crmType_normalized")]
    public class crmType_normalized : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards whatever data it held, and Down cannot bring those
            // values back.
            migrationBuilder.DropColumn(
                name: "crm_info",
                table: "tenant_settings");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column is nullable so that existing rows, which get no value on rollback, stay
            // valid without needing a default.
            migrationBuilder.AddColumn<string>(
                name: "crm_info",
                table: "tenant_settings",
                type: "jsonb",
                nullable: true);
        }
    }
}
