/*
 * Renames the call_records column call_events to call_flow when applied, and renames it back when
 * reverted, keeping this CyvitixDbContext migration reversible.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20240220073122_update_callFlow")]
    public partial class update_callFlow : Migration
    {
        #region Protected Methods
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the column's stored values, unlike dropping and re-adding it.
            migrationBuilder.RenameColumn(
                name: "call_events",
                table: "call_records",
                newName: "call_flow");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Mirrors Up with the names swapped, so a rollback restores the earlier column name.
            migrationBuilder.RenameColumn(
                name: "call_flow",
                table: "call_records",
                newName: "call_events");
        }
        #endregion
    }
}
