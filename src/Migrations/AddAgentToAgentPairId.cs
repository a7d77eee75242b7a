/*
 * Adds a nullable agent_to_agent_pair_id column of up to 64 characters to call_records and
 * call_logs, and a filtered index on tenant_code plus that column for each table. Up creates the
 * columns before the indexes that reference them, and Down undoes the steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(CyvitixDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260719120000_AddAgentToAgentPairId")]
    public partial class AddAgentToAgentPairId : Migration
    {
        /// <summary>
        /// Existing rows get NULL because the column is nullable with no default, so no backfill is
        /// needed.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "agent_to_agent_pair_id",
                table: "call_records",
                type: "character varying(64)",
                maxLength: 64,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "agent_to_agent_pair_id",
                table: "call_logs",
                type: "character varying(64)",
                maxLength: 64,
                nullable: true);

            // The filter leaves rows without a pair id out of the index, so it stays small and
            // serves lookups by tenant and pair id.
            migrationBuilder.CreateIndex(
                name: "ix_call_records_tenant_code_agent_to_agent_pair_id",
                table: "call_records",
                columns: new[] { "tenant_code", "agent_to_agent_pair_id" },
                filter: "agent_to_agent_pair_id IS NOT NULL");

            migrationBuilder.CreateIndex(
                name: "ix_call_logs_tenant_code_agent_to_agent_pair_id",
                table: "call_logs",
                columns: new[] { "tenant_code", "agent_to_agent_pair_id" },
                filter: "agent_to_agent_pair_id IS NOT NULL");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each index is dropped before its column. Dropping the columns discards any stored
            // pair ids.
            migrationBuilder.DropIndex(
                name: "ix_call_logs_tenant_code_agent_to_agent_pair_id",
                table: "call_logs");

            migrationBuilder.DropIndex(
                name: "ix_call_records_tenant_code_agent_to_agent_pair_id",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "agent_to_agent_pair_id",
                table: "call_logs");

            migrationBuilder.DropColumn(
                name: "agent_to_agent_pair_id",
                table: "call_records");
        }
    }
}
