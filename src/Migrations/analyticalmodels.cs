/*
 * Rolls back a schema migration by dropping six tables in a fixed order, with bookmarks removed
 * last.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using NpgsqlTypes;
#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class analyticalmodels : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each DropTable deletes the table together with its rows, so rolling back discards
            // all stored data in these tables.
            migrationBuilder.DropTable(
                name: "analysed_bookmarks");

            migrationBuilder.DropTable(
                name: "daily_user_insights");

            migrationBuilder.DropTable(
                name: "insights");

            migrationBuilder.DropTable(
                name: "trending_bookmarks");

            migrationBuilder.DropTable(
                name: "user_statuses");

            // Each name must match an existing table exactly, or the drop fails.
            migrationBuilder.DropTable(
                name: "bookmarks");
        }
    }
}
