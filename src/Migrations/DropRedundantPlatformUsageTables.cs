/*
 * Drops two daily usage tables in one raw SQL step when Entity Framework Core applies this
 * migration to the context's database.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;



#nullable disable



namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260709120000_DropRedundantPlatformUsageTables")]
    public partial class DropRedundantPlatformUsageTables : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IF EXISTS lets each statement succeed even if its table is already gone, so applying
            // this to a database lacking either table does not fail.
            migrationBuilder.Sql("DROP TABLE IF EXISTS daily_call_log_view_usages;\r\nDROP TABLE IF EXISTS daily_tenant_platform_usages;");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Tables intentionally not recreated on downgrade.
        }
    }
}
