/*
 * An Entity Framework Core migration for PostgreSQL that adds a nullable jsonb column,
 * custom_field, to the accounts table and removes it again when rolled back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230731183452_accountCustomFields")]
    public partial class accountCustomFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing account rows need no default and hold null; the value is
            // mapped as a string but stored as jsonb.
            migrationBuilder.AddColumn<string>(
                name: "custom_field",
                table: "accounts",
                type: "jsonb",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards any data already stored in this column.
            migrationBuilder.DropColumn(
                name: "custom_field",
                table: "accounts");
        }
    }
}
