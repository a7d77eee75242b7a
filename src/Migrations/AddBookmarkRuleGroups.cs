using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using NpgsqlTypes;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class AddBookmarkRuleGroups : Migration
    {
        /// <summary>
        /// Reverts Up by dropping the three bookmark rule group tables; their stored rows are lost
        /// with them.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "bookmark_rule_groups_assignments");

            migrationBuilder.DropTable(
                name: "bookmark_rule_groups_items");

            // The parent table is dropped last, after the assignments and items tables that hold
            // data tied to its groups.
            migrationBuilder.DropTable(
                name: "bookmark_rule_groups");
        }
    }
}
