using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres.Database;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20261013120000_AddCallEngagementAndActivityMetadata")]
    public partial class AddCallEngagementAndActivityMetadata : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "call_engagements");

            // Dropped explicitly by name because it lives on a table that survives this rollback;
            // the name appears truncated, matching PostgreSQL's 63-character identifier limit.
            migrationBuilder.DropIndex(
                name: "ix_call_activity_messages_tenant_code_call_id_event_category_s",
                table: "call_activity_messages");

            // Dropping the column discards any stored metadata permanently; rolling back then
            // re-applying will not restore it.
            migrationBuilder.DropColumn(
                name: "metadata",
                table: "call_activity_messages");
        }
    }
}
