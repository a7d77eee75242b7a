using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class NextStepQuestionTableAdded : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down only drops both tables, so rolling back this migration discards every stored
            // next step and question.
            migrationBuilder.DropTable(
                name: "next_steps");

            // No foreign key between the tables appears here, so the order of the two drops
            // carries no stated reason.
            migrationBuilder.DropTable(
                name: "questions");
        }
    }
}
