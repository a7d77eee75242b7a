#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddCallFlowQueues : Migration
    {
        /// <summary>
        /// Reverting this migration deletes both tables and every row in them, so queue definitions
        /// and agent assignments are lost.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "call_flow_queue_agents");

            // Dropped only after the agent assignment table has been removed.
            migrationBuilder.DropTable(
                name: "call_flow_queues");
        }
    }
}
