/*
 * Replaces the users table's sip_details jsonb column with a nullable jsonb features column, and
 * reverses that swap on rollback.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260807120000_AddUserFeaturesAndVoipDetails")]
    public partial class AddUserFeaturesAndVoipDetails : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping discards any stored sip_details values; Down recreates the column empty.
            migrationBuilder.DropColumn(
                name: "sip_details",
                table: "users");

            // Being nullable lets existing rows gain the column without a default, so their
            // features start as null.
            migrationBuilder.AddColumn<string>(
                name: "features",
                table: "users",
                type: "jsonb",
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down undoes Up in reverse order, removing features before re-adding sip_details.
            migrationBuilder.DropColumn(
                name: "features",
                table: "users");

            migrationBuilder.AddColumn<string>(
                name: "sip_details",
                table: "users",
                type: "jsonb",
                nullable: true);
        }
    }
}
