/*
 * Adds a nullable jsonb column named address_information to the accounts table when applied, and
 * removes it again when the migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    // DbContext is applied here.
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230801095257_accountAddressInformation")]
    public partial class accountAddressInformation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being nullable lets the column be added to a table that already has rows, which
            // simply hold null; the string value is stored with the PostgreSQL jsonb type.
            migrationBuilder.AddColumn<string>(
                name: "address_information",
                table: "accounts",
                type: "jsonb",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting deletes the column along with any address data already stored in it.
            migrationBuilder.DropColumn(
                name: "address_information",
                table: "accounts");
        }
    }
}
