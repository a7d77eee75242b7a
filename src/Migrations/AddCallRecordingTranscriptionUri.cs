/*
 * Entity Framework Core migration that adds a nullable transcription_uri column of up to 2048
 * characters to the call_recordings table, and removes it again on rollback.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20261014120000_AddCallRecordingTranscriptionUri")]
    public partial class AddCallRecordingTranscriptionUri : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows simply get null and no default value is needed.
            migrationBuilder.AddColumn<string>(
                name: "transcription_uri",
                table: "call_recordings",
                type: "character varying(2048)",
                maxLength: 2048,
                nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored transcription URI, so a rollback loses
            // that data.
            migrationBuilder.DropColumn(
                name: "transcription_uri",
                table: "call_recordings");
        }
    }
}
