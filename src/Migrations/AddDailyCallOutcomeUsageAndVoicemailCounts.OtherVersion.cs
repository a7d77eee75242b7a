/*
 * Entity Framework Core migration whose Up adds a required integer voicemail count to
 * DailyCallReportCaches and creates a table holding one outcome-usage aggregate per plan per day.
 * Down undoes both steps in reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260521120000_AddDailyCallOutcomeUsageAndVoicemailCounts")]
    public partial class AddDailyCallOutcomeUsageAndVoicemailCounts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so defaultValue 0 gives every existing row a value and
            // lets the column be added to a populated table.
            migrationBuilder.AddColumn<int>(
                name: "UsageVoicemailCount",
                table: "DailyCallReportCaches",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.CreateTable(
                name: "DailyCallOutcomeUsageAggregates",
                columns: table => new
                {
                    Date = table.Column<DateOnly>(type: "date", nullable: false),
                    PlanId = table.Column<Guid>(type: "uuid", nullable: false),
                    OutcomeUsageLimit = table.Column<int>(type: "integer", nullable: false),
                    SuccessfulCallCount = table.Column<int>(type: "integer", nullable: false),
                    TotalOutcomeUsageCount = table.Column<int>(type: "integer", nullable: false),
                    UpdatedAt = table.Column<DateTime>(type: "timestamp with time zone", nullable: false)
                },
                constraints: table =>
                {
                    // The composite key (Date, PlanId) allows one row per plan per day, so a
                    // second insert for the same pair is rejected.
                    table.PrimaryKey("PK_DailyCallOutcomeUsageAggregates", x => new { x.Date, x.PlanId });
                });

            // The primary key leads with Date, so this index leads with PlanId to serve lookups
            // that filter by plan first, such as a plan's date range.
            migrationBuilder.CreateIndex(
                name: "IX_DailyCallOutcomeUsageAggregates_PlanId_Date",
                table: "DailyCallOutcomeUsageAggregates",
                columns: new[] { "PlanId", "Date" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table discards every stored aggregate, and rolling forward again starts
            // it empty.
            migrationBuilder.DropTable(
                name: "DailyCallOutcomeUsageAggregates");

            migrationBuilder.DropColumn(
                name: "UsageVoicemailCount",
                table: "DailyCallReportCaches");
        }
    }
}
