using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <summary>
    /// Adds the per-team "EnableNoAnswerDivert" flag. The column lands on
    /// the existing <c>teams</c> table (no new table required), so the
    /// migration is a straight ALTER TABLE / ADD COLUMN with a safe
    /// default for pre-existing rows.
    /// </summary>
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260703120000_AddTeamNoAnswerDivert")]
    public partial class AddTeamNoAnswerDivert : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // IF NOT EXISTS lets Up run again without error when the column is already there. The
            // FALSE default fills every existing team, which NOT NULL requires, so divert starts
            // off for them.
            migrationBuilder.Sql(
                @"ALTER TABLE teams
ADD COLUMN IF NOT EXISTS enable_no_answer_divert boolean NOT NULL DEFAULT FALSE;",
                suppressTransaction: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every team's stored setting; IF EXISTS keeps a repeated
            // Down from failing.
            migrationBuilder.Sql(
                @"ALTER TABLE teams
DROP COLUMN IF EXISTS enable_no_answer_divert;",
                suppressTransaction: false);
        }
    }
}
