/*
 * Adds five nullable columns to the call_records table and removes the same five again when the
 * migration is reverted. Two are plain text and three are jsonb. EF Core runs Up when applying and
 * Down when rolling back. The two lists mirror each other, so a round trip leaves the table as it
 * was.
 */
#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Migrations;
    using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
    using CYVITIX.Service.Datastore.Postgres;

    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20231026092636_callRecords_sms_email_merge")]
    public partial class callRecords_sms_email_merge : Migration
    {
        /// <summary>
        /// Every added column is nullable, so existing rows just get NULL and the migration needs
        /// no default values or data backfill.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "message",
                table: "call_records",
                type: "text",
                nullable: true);

            // The recipient columns use jsonb but map to string, so PostgreSQL rejects any write
            // whose text is not valid JSON.
            migrationBuilder.AddColumn<string>(
                name: "recipients",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "recipients_bcc",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "recipients_cc",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "subject",
                table: "call_records",
                type: "text",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards its data, so reverting loses the stored messages,
            // subjects and recipient lists.
            migrationBuilder.DropColumn(
                name: "message",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "recipients",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "recipients_bcc",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "recipients_cc",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "subject",
                table: "call_records");
        }
    }
}
