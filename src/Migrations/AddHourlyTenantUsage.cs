#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

public partial class AddHourlyTenantUsage : Migration
{
    /// <summary>
    /// Rolling back drops the table, so all recorded hourly usage rows are lost.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(name: "hourly_tenant_usages");
    }
}
