/*
 * Entity Framework Core migration that adds a nullable text column sip_member_id to team_members,
 * and drops it on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20250120112820_AddedSipMemberIdToTeamMember")]
    public partial class AddedSipMemberIdToTeamMember : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows need no value and the column can be added without a
            // default.
            migrationBuilder.AddColumn<string>(
                name: "sip_member_id",
                table: "team_members",
                type: "text",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it.
            migrationBuilder.DropColumn(
                name: "sip_member_id",
                table: "team_members");
        }
    }
}
