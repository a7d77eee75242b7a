/*
 * Entity Framework Core migration that removes the industry and logo_url text columns from the
 * accounts table, with Down restoring them as nullable text columns.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230801112535_account_IndustryLogo_remove")]
    public partial class account_IndustryLogo_remove : Migration
    {
        /// <summary>
        /// Dropping the columns deletes whatever values they held, so running Down afterwards
        /// cannot bring that data back.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "industry",
                table: "accounts");

            migrationBuilder.DropColumn(
                name: "logo_url",
                table: "accounts");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both columns return as nullable, so existing rows remain valid and get null, since
            // no default is given.
            migrationBuilder.AddColumn<string>(
                name: "industry",
                table: "accounts",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "logo_url",
                table: "accounts",
                type: "text",
                nullable: true);
        }
    }
}
