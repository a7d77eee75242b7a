/*
 * Schema migration that adds a nullable jsonb voicemail_email_list column to the teams table on
 * upgrade and drops it on downgrade.
 */
#nullable disable
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NpgsqlTypes;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260814063118_teams_VmEmailList")]
    public partial class teams_VmEmailList : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing team rows get the default "[]", an empty JSON array, rather than null.
            migrationBuilder.AddColumn<string>(
                name: "voicemail_email_list",
                table: "teams",
                type: "jsonb",
                nullable: true,
                defaultValue: "[]");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes any stored lists, and re-applying Up brings back only
            // the empty default.
            migrationBuilder.DropColumn(
                name: "voicemail_email_list",
                table: "teams");
        }
    }
}
