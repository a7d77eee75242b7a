using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

public partial class AddTranscriptionSettings : Migration
{
    /// <summary>
    /// Reverts this migration by dropping the table it created; all transcription settings rows are
    /// lost on rollback.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Name must match the table created in Up, or the rollback fails.
        migrationBuilder.DropTable(
            name: "transcription_settings");
    }
}
