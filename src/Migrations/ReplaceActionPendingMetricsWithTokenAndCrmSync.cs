/*
 * Moves the PostgreSQL schema forward and back between two shapes of the usage tables as an Entity
 * Framework Core migration. Up first adds two bigint token columns to call_ai_insights. It then
 * drops three action columns from each of the three daily rollup tables and adds a CRM-sync count
 * and two token totals. Down undoes these steps, dropping the new columns before re-adding the old
 * ones with their earlier types. Every added column is NOT NULL with a zero default, so existing
 * rows take 0, and neither method reads or copies row data.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <summary>
    /// Swaps the AI-action metrics on the daily usage rollups for the new
    /// LLM-token + CRM-sync counters, and adds token columns to the raw
    /// <c>call_ai_insights</c> row:
    ///
    ///   - <c>daily_tenant_usages</c> / <c>daily_user_usages</c> /
    ///     <c>daily_team_usages</c>: drop <c>action_completion_rate</c>,
    ///     <c>actions_pending</c>, <c>actions_overdue</c>; add
    ///     <c>crm_sync_count</c>, <c>total_input_tokens</c>,
    ///     <c>total_output_tokens</c> (all NOT NULL, default 0).
    ///   - <c>call_ai_insights</c>: add <c>input_tokens</c> /
    ///     <c>output_tokens</c> (NOT NULL, default 0).
    ///
    /// No backfill is done here.
    /// </summary>
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260704120000_ReplaceActionPendingMetricsWithTokenAndCrmSync")]
    public partial class ReplaceActionPendingMetricsWithTokenAndCrmSync : Migration
    {
        /// <summary>
        /// Runs when the migration is applied. Each call becomes its own ALTER TABLE statement.
        /// Because every added column carries a default, PostgreSQL can add it to an already
        /// populated table without breaking the NOT NULL rule, which a NOT NULL column with no
        /// default would not allow.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // call_ai_insights — add per-call token columns.
            migrationBuilder.AddColumn<long>(
                name: "input_tokens",
                table: "call_ai_insights",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // Mirrors input_tokens. A row written before this migration reads 0 in both columns,
            // the same as a call that truly used no tokens.
            migrationBuilder.AddColumn<long>(
                name: "output_tokens",
                table: "call_ai_insights",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // daily_tenant_usages — drop the pending-action snapshot, add
            // crm_sync_count + the two token totals.
            migrationBuilder.DropColumn(
                name: "action_completion_rate",
                table: "daily_tenant_usages");

            // Dropping removes the stored values outright. Down re-creates the column but not its
            // contents.
            migrationBuilder.DropColumn(
                name: "actions_overdue",
                table: "daily_tenant_usages");

            migrationBuilder.DropColumn(
                name: "actions_pending",
                table: "daily_tenant_usages");

            // This is integer while the token totals are bigint. A 32-bit integer tops out at
            // 2,147,483,647 and bigint reaches about 9.2 × 10^18. A day of 3,000 calls at
            // 1,000,000 tokens each sums to 3 × 10^9, which fits only in the bigint columns.
            migrationBuilder.AddColumn<int>(
                name: "crm_sync_count",
                table: "daily_tenant_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // Existing daily rows get 0 here, so a rollup from before this migration reports zero
            // tokens until something recomputes it.
            migrationBuilder.AddColumn<long>(
                name: "total_input_tokens",
                table: "daily_tenant_usages",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "total_output_tokens",
                table: "daily_tenant_usages",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // daily_user_usages — same swap.
            migrationBuilder.DropColumn(
                name: "action_completion_rate",
                table: "daily_user_usages");

            // The drops and adds touch different column names, so running the drops first or last
            // gives the same final table.
            migrationBuilder.DropColumn(
                name: "actions_overdue",
                table: "daily_user_usages");

            migrationBuilder.DropColumn(
                name: "actions_pending",
                table: "daily_user_usages");

            migrationBuilder.AddColumn<int>(
                name: "crm_sync_count",
                table: "daily_user_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // The user rollup gets the same three columns, types and defaults as the tenant
            // rollup, keeping the levels column-for-column alike.
            migrationBuilder.AddColumn<long>(
                name: "total_input_tokens",
                table: "daily_user_usages",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "total_output_tokens",
                table: "daily_user_usages",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // daily_team_usages — same swap.
            migrationBuilder.DropColumn(
                name: "action_completion_rate",
                table: "daily_team_usages");

            migrationBuilder.DropColumn(
                name: "actions_overdue",
                table: "daily_team_usages");

            migrationBuilder.DropColumn(
                name: "actions_pending",
                table: "daily_team_usages");

            migrationBuilder.AddColumn<int>(
                name: "crm_sync_count",
                table: "daily_team_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<long>(
                name: "total_input_tokens",
                table: "daily_team_usages",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            // This is the last step of Up. After it, all three rollup tables share the same new
            // columns.
            migrationBuilder.AddColumn<long>(
                name: "total_output_tokens",
                table: "daily_team_usages",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <summary>
        /// Runs when rolling back. It handles call_ai_insights first, then the rollups from team
        /// back to tenant. On each rollup table it drops the added columns in reverse of their add
        /// order before re-adding the removed ones.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Token counts recorded since Up are discarded here. Re-applying Up later starts them
            // again at 0.
            migrationBuilder.DropColumn(
                name: "output_tokens",
                table: "call_ai_insights");

            migrationBuilder.DropColumn(
                name: "input_tokens",
                table: "call_ai_insights");

            migrationBuilder.DropColumn(
                name: "total_output_tokens",
                table: "daily_team_usages");

            migrationBuilder.DropColumn(
                name: "total_input_tokens",
                table: "daily_team_usages");

            migrationBuilder.DropColumn(
                name: "crm_sync_count",
                table: "daily_team_usages");

            // Restored as double precision. Because Up kept no copy, every row's rate comes back
            // as 0.0 rather than its earlier value.
            migrationBuilder.AddColumn<double>(
                name: "action_completion_rate",
                table: "daily_team_usages",
                type: "double precision",
                nullable: false,
                defaultValue: 0.0);

            // Overdue and pending counts likewise return as 0 for every existing row.
            migrationBuilder.AddColumn<int>(
                name: "actions_overdue",
                table: "daily_team_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "actions_pending",
                table: "daily_team_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.DropColumn(
                name: "total_output_tokens",
                table: "daily_user_usages");

            migrationBuilder.DropColumn(
                name: "total_input_tokens",
                table: "daily_user_usages");

            migrationBuilder.DropColumn(
                name: "crm_sync_count",
                table: "daily_user_usages");

            // The same restore as on the team table, with identical types and defaults.
            migrationBuilder.AddColumn<double>(
                name: "action_completion_rate",
                table: "daily_user_usages",
                type: "double precision",
                nullable: false,
                defaultValue: 0.0);

            migrationBuilder.AddColumn<int>(
                name: "actions_overdue",
                table: "daily_user_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "actions_pending",
                table: "daily_user_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.DropColumn(
                name: "total_output_tokens",
                table: "daily_tenant_usages");

            migrationBuilder.DropColumn(
                name: "total_input_tokens",
                table: "daily_tenant_usages");

            migrationBuilder.DropColumn(
                name: "crm_sync_count",
                table: "daily_tenant_usages");

            // The tenant rollup is restored last. After this step, all three rollup tables again
            // carry the three action columns and none of the token or CRM-sync columns.
            migrationBuilder.AddColumn<double>(
                name: "action_completion_rate",
                table: "daily_tenant_usages",
                type: "double precision",
                nullable: false,
                defaultValue: 0.0);

            migrationBuilder.AddColumn<int>(
                name: "actions_overdue",
                table: "daily_tenant_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "actions_pending",
                table: "daily_tenant_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);
        }
    }
}
