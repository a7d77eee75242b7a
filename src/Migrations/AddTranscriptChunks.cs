/*
 * Adds a PostgreSQL table that stores call transcripts split into ordered chunks, with per-chunk
 * speaker, time offsets, call metadata, audit columns and a soft-delete flag. Up creates the table
 * and then its indexes, each of which leads with tenant_code so lookups stay within one tenant.
 * Down drops the table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddTranscriptChunks : Migration
    {
        /// <summary>
        /// The indexes are created after CreateTable because they reference columns of
        /// transcript_chunks, which must already exist when each index is built.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only id, call_id, chunk_index, the two offsets, call_start_time, content,
            // embedding_version and is_deleted are non-nullable. Tenant, user, team and audit
            // columns accept NULL, so inserts may leave them unset.
            migrationBuilder.CreateTable(
                name: "transcript_chunks",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    chunk_index = table.Column<int>(type: "integer", nullable: false),
                    speaker = table.Column<string>(type: "character varying(20)", maxLength: 20, nullable: true),
                    start_offset_sec = table.Column<int>(type: "integer", nullable: false),
                    end_offset_sec = table.Column<int>(type: "integer", nullable: false),
                    call_start_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    content = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    agent_name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                    team_id = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    direction = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    embedding_version = table.Column<int>(type: "integer", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // id is the only key. Nothing here ties call_id to another table, so the
                    // database does not check that a call exists.
                    table.PrimaryKey("pk_transcript_chunks", x => x.id);
                });

            migrationBuilder.CreateIndex(
                name: "ix_transcript_chunks_tenant_code_call_id",
                table: "transcript_chunks",
                columns: new[] { "tenant_code", "call_id" });

            // This unique index allows at most one row per tenant, call, embedding_version and
            // chunk_index. Chunking the same call again under embedding_version 2 adds new rows
            // next to version 1 rather than colliding with them. PostgreSQL treats NULLs as
            // distinct in unique indexes by default, so rows with a NULL tenant_code never
            // conflict here.
            migrationBuilder.CreateIndex(
                name: "ix_transcript_chunks_tenant_code_call_id_embedding_version_chu",
                table: "transcript_chunks",
                columns: new[] { "tenant_code", "call_id", "embedding_version", "chunk_index" },
                unique: true);

            // Leading with tenant_code and then call_start_time lets range queries over call times
            // run within a single tenant.
            migrationBuilder.CreateIndex(
                name: "ix_transcript_chunks_tenant_code_call_start_time",
                table: "transcript_chunks",
                columns: new[] { "tenant_code", "call_start_time" });

            // Speaker, team and user get separate two-column indexes, so each can be filtered
            // within a tenant on its own.
            migrationBuilder.CreateIndex(
                name: "ix_transcript_chunks_tenant_code_speaker",
                table: "transcript_chunks",
                columns: new[] { "tenant_code", "speaker" });

            migrationBuilder.CreateIndex(
                name: "ix_transcript_chunks_tenant_code_team_id",
                table: "transcript_chunks",
                columns: new[] { "tenant_code", "team_id" });

            migrationBuilder.CreateIndex(
                name: "ix_transcript_chunks_tenant_code_user_id",
                table: "transcript_chunks",
                columns: new[] { "tenant_code", "user_id" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table in PostgreSQL also removes every index on it, so the indexes need
            // no separate drop calls.
            migrationBuilder.DropTable(
                name: "transcript_chunks");
        }
    }
}
