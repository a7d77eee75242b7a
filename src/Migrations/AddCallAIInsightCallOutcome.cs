/*
 * Entity Framework Core migration that adds a nullable text column call_outcome to the
 * call_ai_insights table in Up and removes it again in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.Models;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddCallAIInsightCallOutcome : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table need no value and hold null after the
            // migration runs.
            migrationBuilder.AddColumn<string>(
                name: "call_outcome",
                table: "call_ai_insights",
                type: "text",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes any outcome values stored in it, so rolling back loses
            // that data.
            migrationBuilder.DropColumn(
                name: "call_outcome",
                table: "call_ai_insights");
        }
    }
}
