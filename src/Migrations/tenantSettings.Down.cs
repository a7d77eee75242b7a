/*
 * Rolls back the tenantSettings migration by removing the tenant_settings table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class tenantSettings : Migration
    {
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also discards every row stored in it.
            migrationBuilder.DropTable(
                name: "tenant_settings");
        }
    }
}
