/*
 * EF Core migration that adds a required integer call_duration column to call_records on apply,
 * and drops it again on rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230811080208_callRecord_duration")]
    public partial class callRecord_duration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Existing rows need a value because the column is NOT NULL, so the default of 0 fills
            // them.
            migrationBuilder.AddColumn<int>(
                name: "call_duration",
                table: "call_records",
                type: "integer",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rollback discards every stored duration, and applying Up again refills all rows with
            // 0.
            migrationBuilder.DropColumn(
                name: "call_duration",
                table: "call_records");
        }
    }
}
