/*
 * EF Core migration that adds a required integer capture_limit column to bookmark_templates on Up
 * and drops it on Down, so the schema can be rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
// ReSharper disable InconsistentNaming

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20241115104442_bookmarkTemplate_captureLimit")]
    public partial class bookmarkTemplate_captureLimit : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of 1 fills rows already in the table, so the NOT NULL column can be
            // added without failing.
            migrationBuilder.AddColumn<int>(
                name: "capture_limit",
                table: "bookmark_templates",
                type: "integer",
                nullable: false,
                defaultValue: 1);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any stored limits are lost, and running Up again resets every row to 1.
            migrationBuilder.DropColumn(
                name: "capture_limit",
                table: "bookmark_templates");
        }
    }
}
