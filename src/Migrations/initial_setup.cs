using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class initial_setup : Migration
    {
        /// <summary>
        /// Drops every table the initial setup created, so rolling back leaves an empty schema and
        /// all stored rows are lost. The order is significant: each table is dropped before the
        /// tables it refers to.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "call_event_interactions");

            migrationBuilder.DropTable(
                name: "call_event_outcomes");

            migrationBuilder.DropTable(
                name: "call_records");

            migrationBuilder.DropTable(
                name: "contacts");

            migrationBuilder.DropTable(
                name: "hunt_group_members");

            migrationBuilder.DropTable(
                name: "team_bookmark_templates");

            migrationBuilder.DropTable(
                name: "team_documents");

            migrationBuilder.DropTable(
                name: "team_members");

            migrationBuilder.DropTable(
                name: "team_scripts");

            migrationBuilder.DropTable(
                name: "team_voicemails");

            // call_events goes only after its interactions and outcomes, which depend on it.
            migrationBuilder.DropTable(
                name: "call_events");

            migrationBuilder.DropTable(
                name: "accounts");

            migrationBuilder.DropTable(
                name: "team_hunt_groups");

            migrationBuilder.DropTable(
                name: "bookmark_templates");

            migrationBuilder.DropTable(
                name: "campaigns");

            migrationBuilder.DropTable(
                name: "users");

            // teams is dropped last because the team tables, hunt groups and members above all
            // refer to it.
            migrationBuilder.DropTable(
                name: "teams");
        }
    }
}
