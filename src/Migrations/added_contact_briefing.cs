/*
 * Adds a nullable jsonb column named briefings to the parties table, and removes it again on
 * rollback. EF Core's migration runner calls Up to apply the change and Down to reverse it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260608083111_added_contact_briefing")]
    public partial class added_contact_briefing : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing rows need no default and simply hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "briefings",
                table: "parties",
                type: "jsonb",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes any briefing data stored in it; rolling back restores
            // the schema but not that data.
            migrationBuilder.DropColumn(
                name: "briefings",
                table: "parties");
        }
    }
}
