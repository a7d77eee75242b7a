using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddMobileAppSupportedTable : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes these tables with all their rows, and the three contact columns
            // below with their values; running Up again recreates them empty.
            migrationBuilder.DropTable(
                name: "app_versions");

            migrationBuilder.DropTable(
                name: "bookmark_creation_answers");

            migrationBuilder.DropTable(
                name: "bookmark_events");

            migrationBuilder.DropTable(
                name: "bookmark_rule_actions");

            migrationBuilder.DropTable(
                name: "bookmark_rule_suggestions");

            migrationBuilder.DropTable(
                name: "refresh_tokens");

            migrationBuilder.DropTable(
                name: "team_bookmark_rules");

            // Questions are dropped only after the answers table, and bookmark_rules last, after
            // the rule actions, suggestions and team rules. Keep these drops after the tables that
            // may reference them.
            migrationBuilder.DropTable(
                name: "bookmark_creation_questions");

            migrationBuilder.DropTable(
                name: "user_devices");

            migrationBuilder.DropTable(
                name: "bookmark_rules");

            // These columns are dropped only after every table removal.
            migrationBuilder.DropColumn(
                name: "last_call_sentiment",
                table: "contacts");

            migrationBuilder.DropColumn(
                name: "record_and_transcript_calls_enable",
                table: "contacts");

            migrationBuilder.DropColumn(
                name: "total_triggered_bookmark",
                table: "contacts");
        }
    }
}
