/*
 * Removes five columns from the call_records table in Up and adds them back in Down, as a schema
 * migration that Entity Framework Core applies for the context named in the attribute. The
 * migration id string sets its place in the ordered migration history. Down restores only the
 * column definitions, so values that Up dropped are not recovered.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext( typeof( CyvitixDbContext ) )]
    [Migration( "20231027082236_reverted_callRecord" )]
    public partial class reverted_callRecord : Migration
    {
        /// <inheritdoc />
        protected override void Up( MigrationBuilder migrationBuilder )
        {
            // Dropping a column discards its stored values in every row, and nothing here copies
            // them elsewhere first.
            migrationBuilder.DropColumn
            (
                name: "message",
                table: "call_records"
            );

            migrationBuilder.DropColumn
            (
                name: "recipients",
                table: "call_records"
            );

            migrationBuilder.DropColumn
            (
                name: "recipients_bcc",
                table: "call_records"
            );

            migrationBuilder.DropColumn
            (
                name: "recipients_cc",
                table: "call_records"
            );

            // No drop depends on another, so the order of these five steps does not matter.
            migrationBuilder.DropColumn
            (
                name: "subject",
                table: "call_records"
            );
        }

        /// <inheritdoc />
        protected override void Down( MigrationBuilder migrationBuilder )
        {
            // Each column is re-added as nullable, so existing rows accept it without a default
            // and hold null in it afterwards.
            migrationBuilder.AddColumn<string>
            (
                name: "message",
                table: "call_records",
                type: "text",
                nullable: true
            );

            // The three recipient columns come back as jsonb, while message and subject come back
            // as text.
            migrationBuilder.AddColumn<string>
            (
                name: "recipients",
                table: "call_records",
                type: "jsonb",
                nullable: true
            );

            migrationBuilder.AddColumn<string>
            (
                name: "recipients_bcc",
                table: "call_records",
                type: "jsonb",
                nullable: true
            );

            migrationBuilder.AddColumn<string>
            (
                name: "recipients_cc",
                table: "call_records",
                type: "jsonb",
                nullable: true
            );

            migrationBuilder.AddColumn<string>
            (
                name: "subject",
                table: "call_records",
                type: "text",
                nullable: true
            );
        }
    }
}
