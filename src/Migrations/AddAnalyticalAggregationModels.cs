using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class AddAnalyticalAggregationModels : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key goes first, because PostgreSQL will not drop the call_log_id column
            // while a constraint still refers to it.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_event_actions_call_logs_call_log_id",
                table: "bookmark_event_actions");

            // Dropping these summary tables discards all of the aggregated usage rows, and rolling
            // back does not keep them anywhere.
            migrationBuilder.DropTable(
                name: "daily_bookmark_action_usages");

            migrationBuilder.DropTable(
                name: "daily_bookmark_usages");

            migrationBuilder.DropTable(
                name: "daily_team_usages");

            migrationBuilder.DropTable(
                name: "daily_tenant_usages");

            migrationBuilder.DropTable(
                name: "daily_user_usages");

            migrationBuilder.DropTable(
                name: "user_active_periods");

            // The index on call_log_id has to be removed before that column is dropped further
            // down.
            migrationBuilder.DropIndex(
                name: "ix_bookmark_event_actions_call_log_id",
                table: "bookmark_event_actions");

            migrationBuilder.DropColumn(
                name: "priority",
                table: "bookmark_rules");

            migrationBuilder.DropColumn(
                name: "call_id",
                table: "bookmark_event_actions");

            migrationBuilder.DropColumn(
                name: "call_log_id",
                table: "bookmark_event_actions");

            // Making the column required again fills any rows that hold null with the all-zero
            // Guid, so actions with no event keep a value that points to no real bookmark event.
            migrationBuilder.AlterColumn<Guid>(
                name: "bookmark_event_id",
                table: "bookmark_event_actions",
                type: "uuid",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"),
                oldClrType: typeof(Guid),
                oldType: "uuid",
                oldNullable: true);
        }
    }
}
