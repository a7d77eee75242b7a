/*
 * Extends the call_records table with four nullable columns, three of them jsonb and one a varchar
 * of at most 55 characters. EF Core runs Up when applying this migration and Down when reverting
 * it, and Down drops exactly the columns Up adds.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230811090638_callRecord_content")]
    public partial class callRecord_content : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being nullable lets existing rows take NULL without a default value, and maxLength
            // matches the varchar(55) limit.
            migrationBuilder.AddColumn<string>(
                name: "activity_type",
                table: "call_records",
                type: "character varying(55)",
                maxLength: 55,
                nullable: true);

            // These jsonb columns map to strings on the C# side, but PostgreSQL still rejects any
            // value that is not valid JSON.
            migrationBuilder.AddColumn<string>(
                name: "call_record_ids",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "content",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "user_details",
                table: "call_records",
                type: "jsonb",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverting permanently discards whatever data these four columns hold.
            migrationBuilder.DropColumn(
                name: "activity_type",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "call_record_ids",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "content",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "user_details",
                table: "call_records");
        }
    }
}
