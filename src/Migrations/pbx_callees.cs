/*
 * Adds two optional routing-target columns to call_logs plus a composite index over them, and
 * removes all three on rollback. Up creates the columns before the index that refers to them. Down
 * drops the index first, then the columns it covers.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260916130137_pbx_callees")]
    public partial class pbx_callees : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing call_logs rows need no value when the column is added. The
            // varchar limit rejects values longer than 64 characters.
            migrationBuilder.AddColumn<string>(
                name: "routing_target_id",
                table: "call_logs",
                type: "character varying(64)",
                maxLength: 64,
                nullable: true,
                collation: null);

            // Also nullable, capped at 32 characters.
            migrationBuilder.AddColumn<string>(
                name: "routing_target_type",
                table: "call_logs",
                type: "character varying(32)",
                maxLength: 32,
                nullable: true,
                collation: null);

            // Leading with tenant_code serves lookups that filter by tenant, then by target type
            // and id.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_tenant_code_routing_target_type_routing_target_id",
                table: "call_logs",
                columns: new[] { "tenant_code", "routing_target_type", "routing_target_id" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Removed before the columns because it is built on them.
            migrationBuilder.DropIndex(
                name: "ix_call_logs_tenant_code_routing_target_type_routing_target_id",
                table: "call_logs");

            // Rollback discards any values stored in this column.
            migrationBuilder.DropColumn(
                name: "routing_target_id",
                table: "call_logs");

            migrationBuilder.DropColumn(
                name: "routing_target_type",
                table: "call_logs");
        }
    }
}
