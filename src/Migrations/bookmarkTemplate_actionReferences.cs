/*
 * An Entity Framework Core migration that adds a nullable jsonb column, action_references, to
 * bookmark_templates, and removes it again when the migration is reverted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Newtonsoft.Json.Linq;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20231006064539_bookmarkTemplate_actionReferences")]
    public partial class bookmarkTemplate_actionReferences : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column has a default, PostgreSQL fills existing rows with an empty JSON
            // object rather than null, though nullable still lets later writes store null.
            migrationBuilder.AddColumn<string>(
                name: "action_references",
                table: "bookmark_templates",
                type: "jsonb",
                nullable: true,
                defaultValue: @"{}");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This reverses Up exactly, and any stored action references are lost.
            migrationBuilder.DropColumn(
                name: "action_references",
                table: "bookmark_templates");
        }
    }
}
