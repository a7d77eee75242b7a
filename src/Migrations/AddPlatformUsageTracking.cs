using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

[DbContext(typeof(CyvitixDbContext))]
[Migration("20260707131132_AddPlatformUsageTracking")]
public partial class AddPlatformUsageTracking : Migration
{
    /// <summary>
    /// Creates daily_user_platform_usages.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.CreateTable(
            name: "daily_user_platform_usages",
            columns: table => new
            {
                id = table.Column<Guid>(type: "uuid", nullable: false),
                date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                user_id = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                action_key = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                action_count = table.Column<int>(type: "integer", nullable: false),
                total_duration_ms = table.Column<long>(type: "bigint", nullable: false),
                error_count = table.Column<int>(type: "integer", nullable: false),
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
                table.PrimaryKey("pk_daily_user_platform_usages", x => x.id);
            });

        migrationBuilder.CreateIndex(
            name: "ix_daily_user_platform_usages_date",
            table: "daily_user_platform_usages",
            column: "date");

        migrationBuilder.CreateIndex(
            name: "ix_daily_user_platform_usages_tenant_code_user_id",
            table: "daily_user_platform_usages",
            columns: new[] { "tenant_code", "user_id" });

        migrationBuilder.CreateIndex(
            name: "ix_daily_user_platform_usages_tenant_code_user_id_date_action_",
            table: "daily_user_platform_usages",
            columns: new[] { "tenant_code", "user_id", "date", "action_key" },
            unique: true);
    }

}
