/*
 * Creates, on migrating up, a PostgreSQL table of daily call statistics keyed by a dimension type
 * and key, with counts and durations split by inbound or outbound direction, domestic or
 * international reach, and outcome. It also adds tenant, audit and soft-delete columns, plus three
 * indexes for lookups by date and tenant. Down removes the table again.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class AddDailyCallDistributionUsage : Migration
    {
        /// <summary>
        /// Runs in order: the table is created first because every index below refers to it by
        /// name.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Call counts are 32-bit integer columns, with a maximum of 2,147,483,647. Durations
            // are bigint because a day's total seconds can grow much larger. The dimension and
            // tenant strings carry length limits of 32, 256 and 55 characters, and inserts that
            // exceed them fail.
            migrationBuilder.CreateTable(
                name: "daily_call_distribution_usages",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    dimension_type = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    dimension_key = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: false),
                    total_calls = table.Column<int>(type: "integer", nullable: false),
                    total_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    inbound_domestic_calls = table.Column<int>(type: "integer", nullable: false),
                    inbound_international_calls = table.Column<int>(type: "integer", nullable: false),
                    inbound_domestic_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    inbound_international_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    inbound_successful_calls = table.Column<int>(type: "integer", nullable: false),
                    inbound_failed_calls = table.Column<int>(type: "integer", nullable: false),
                    inbound_voicemail_calls = table.Column<int>(type: "integer", nullable: false),
                    outbound_domestic_calls = table.Column<int>(type: "integer", nullable: false),
                    outbound_international_calls = table.Column<int>(type: "integer", nullable: false),
                    outbound_domestic_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    outbound_international_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    outbound_successful_calls = table.Column<int>(type: "integer", nullable: false),
                    outbound_failed_calls = table.Column<int>(type: "integer", nullable: false),
                    outbound_voicemail_calls = table.Column<int>(type: "integer", nullable: false),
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
                    // The key is only the generated id. Uniqueness of the business fields comes
                    // from the last index.
                    table.PrimaryKey("pk_daily_call_distribution_usages", x => x.id);
                });

            // Serves queries filtered or ranged by date alone, across all tenants.
            migrationBuilder.CreateIndex(
                name: "ix_daily_call_distribution_usages_date",
                table: "daily_call_distribution_usages",
                column: "date");

            // Tenant first, then date, so a tenant's rows within a date range can be read from one
            // index range.
            migrationBuilder.CreateIndex(
                name: "ix_daily_call_distribution_usages_tenant_code_date",
                table: "daily_call_distribution_usages",
                columns: new[] { "tenant_code", "date" });

            // Allows one row per tenant, dimension type, key and date. PostgreSQL treats NULLs as
            // distinct in unique indexes by default, so rows with a null tenant_code never collide
            // here.
            migrationBuilder.CreateIndex(
                name: "ix_daily_call_distribution_usages_tenant_code_dimension_type_d",
                table: "daily_call_distribution_usages",
                columns: new[] { "tenant_code", "dimension_type", "dimension_key", "date" },
                unique: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also drops its three indexes and discards all stored rows.
            migrationBuilder.DropTable(
                name: "daily_call_distribution_usages");
        }
    }
}
