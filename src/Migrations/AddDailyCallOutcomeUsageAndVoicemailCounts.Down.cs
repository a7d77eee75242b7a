using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <summary>
    /// Reverts the per-day <c>daily_call_outcome_usages</c> table and the
    /// <c>voicemail_calls</c> count column on the daily team, user and tenant usage tables.
    /// </summary>
    public partial class AddDailyCallOutcomeUsageAndVoicemailCounts : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes the table with all its daily call-outcome rows; re-applying Up
            // cannot restore that data.
            migrationBuilder.DropTable(
                name: "daily_call_outcome_usages");

            // Each DropColumn discards the stored voicemail counts for its table. The three drops
            // touch separate tables, so their order does not matter.
            migrationBuilder.DropColumn(
                name: "voicemail_calls",
                table: "daily_team_usages");

            migrationBuilder.DropColumn(
                name: "voicemail_calls",
                table: "daily_user_usages");

            migrationBuilder.DropColumn(
                name: "voicemail_calls",
                table: "daily_tenant_usages");
        }
    }
}
