/*
 * Adds a PostgreSQL table that holds one row of call counters and total call duration per tenant,
 * date and hour, with audit and soft-delete columns. Up creates the table first and then its three
 * indexes, since each index refers to the table. Down drops the table, which removes its indexes
 * with it.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

public partial class AddHourlyTenantUsage : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Only tenant_code and the audit columns may be null; the counters, date, hour and
        // is_deleted are required, and the summed duration uses bigint while each counter uses
        // integer.
        migrationBuilder.CreateTable(
            name: "hourly_tenant_usages",
            columns: table => new
            {
                id = table.Column<Guid>(type: "uuid", nullable: false),
                date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                hour = table.Column<int>(type: "integer", nullable: false),
                total_calls = table.Column<int>(type: "integer", nullable: false),
                inbound_calls = table.Column<int>(type: "integer", nullable: false),
                outbound_calls = table.Column<int>(type: "integer", nullable: false),
                successful_calls = table.Column<int>(type: "integer", nullable: false),
                failed_calls = table.Column<int>(type: "integer", nullable: false),
                voicemail_calls = table.Column<int>(type: "integer", nullable: false),
                total_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("pk_hourly_tenant_usages", x => x.id);
            });

        // Filters on date alone, across all tenants, can use this index, since it leads with date.
        migrationBuilder.CreateIndex(
            name: "ix_hourly_tenant_usages_date",
            table: "hourly_tenant_usages",
            column: "date");

        migrationBuilder.CreateIndex(
            name: "ix_hourly_tenant_usages_tenant_code_date",
            table: "hourly_tenant_usages",
            columns: new[] { "tenant_code", "date" });

        // Allows at most one row per tenant, date and hour. The index has no filter, so a
        // soft-deleted row still holds its slot. PostgreSQL treats null values as distinct here by
        // default, so rows with a null tenant_code never collide.
        migrationBuilder.CreateIndex(
            name: "ix_hourly_tenant_usages_tenant_code_date_hour",
            table: "hourly_tenant_usages",
            columns: new[] { "tenant_code", "date", "hour" },
            unique: true);
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(name: "hourly_tenant_usages");
    }
}
