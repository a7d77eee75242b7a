using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddCallFlowRuntime : Migration
    {
        /// <summary>
        /// Reverses AddCallFlowRuntime by dropping each table it created, which deletes every
        /// stored flow, schedule and queue row with no way back.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Holidays and periods go before business_schedules so no rows still refer to a
            // schedule when its table is dropped.
            migrationBuilder.DropTable("business_schedule_holidays");
            migrationBuilder.DropTable("business_schedule_periods");
            migrationBuilder.DropTable("business_schedules");
            migrationBuilder.DropTable("call_flow_assignments");
            migrationBuilder.DropTable("call_flow_definitions");
            migrationBuilder.DropTable("call_flow_execution_steps");
            migrationBuilder.DropTable("call_flow_executions");
            migrationBuilder.DropTable("call_flow_nodes");
            migrationBuilder.DropTable("call_flow_versions");
            migrationBuilder.DropTable("queue_entries");
        }
    }
}
