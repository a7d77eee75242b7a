using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddTranscriptChunks : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the table, so every stored transcript chunk is lost.
            migrationBuilder.DropTable(
                name: "transcript_chunks");
        }
    }
}
