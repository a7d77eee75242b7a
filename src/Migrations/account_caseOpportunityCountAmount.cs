/*
 * Adds six nullable columns to the accounts table through Entity Framework Core: four integer
 * counts and two numeric amounts, split into open and close groups. Down removes exactly those six
 * columns. Up and Down are run by the migration tooling rather than called directly, and they must
 * stay mirror images so that a rollback returns the table to its earlier shape.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;


#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230817095545_account_caseOpportunityCountAmount")]
    public partial class account_caseOpportunityCountAmount : Migration
    {
        /// <summary>
        /// No default value is given, so rows already in accounts get NULL in every new column
        /// rather than zero.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<int>(
                name: "close_case_count",
                table: "accounts",
                type: "integer",
                nullable: true);

            // The amount columns use numeric with no precision or scale, so PostgreSQL stores
            // decimal values at whatever precision is written.
            migrationBuilder.AddColumn<decimal>(
                name: "close_opportunity_amount",
                table: "accounts",
                type: "numeric",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "close_opportunity_count",
                table: "accounts",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "open_case_count",
                table: "accounts",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<decimal>(
                name: "open_opportunity_amount",
                table: "accounts",
                type: "numeric",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "open_opportunity_count",
                table: "accounts",
                type: "integer",
                nullable: true);
        }

        /// <summary>
        /// Dropping the columns discards any counts and amounts stored in them, and applying Up
        /// again brings them back as NULL.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "close_case_count",
                table: "accounts");

            migrationBuilder.DropColumn(
                name: "close_opportunity_amount",
                table: "accounts");

            migrationBuilder.DropColumn(
                name: "close_opportunity_count",
                table: "accounts");

            migrationBuilder.DropColumn(
                name: "open_case_count",
                table: "accounts");

            migrationBuilder.DropColumn(
                name: "open_opportunity_amount",
                table: "accounts");

            migrationBuilder.DropColumn(
                name: "open_opportunity_count",
                table: "accounts");
        }
    }
}
