using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230726063425_tenantSettings")]
    public partial class tenantSettings : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every setting column is nullable, so null means "not set" and must be told apart
            // from false or 0 when read. Only tenant_code, id and is_deleted must always hold a
            // value; is_deleted has no default, so soft deletion relies on writers always setting
            // it. The jsonb columns map to string, so PostgreSQL rejects any insert whose text is
            // not valid JSON. created_by and modified_by are capped at 55 characters, and longer
            // values fail rather than being cut short. With Npgsql, the timestamp with time zone
            // columns expect UTC DateTime values on write.
            migrationBuilder.CreateTable(
                name: "tenant_settings",
                columns: table => new
                {
                    tenant_code = table.Column<string>(type: "text", nullable: false),
                    game_start_without_login_text = table.Column<string>(type: "text", nullable: true),
                    game_start_text = table.Column<string>(type: "text", nullable: true),
                    game_run_text = table.Column<string>(type: "text", nullable: true),
                    system_admin = table.Column<bool>(type: "boolean", nullable: true),
                    ai_generation_enabled = table.Column<bool>(type: "boolean", nullable: true),
                    ai_generated_demo_data = table.Column<bool>(type: "boolean", nullable: true),
                    ai_personalization_enabled = table.Column<bool>(type: "boolean", nullable: true),
                    paraphrase_enabled = table.Column<bool>(type: "boolean", nullable: true),
                    rag_enabled = table.Column<bool>(type: "boolean", nullable: true),
                    async_validation_enabled = table.Column<bool>(type: "boolean", nullable: true),
                    skyline_heartbeat_interval_seconds = table.Column<int>(type: "integer", nullable: true),
                    skyline_stuck_min_history_length = table.Column<int>(type: "integer", nullable: true),
                    voice_countdown_seconds = table.Column<int>(type: "integer", nullable: true),
                    skyline_instruction_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_question_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_answer_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_validate_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_hint_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_classify_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_rescue_question_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_rescue_answer_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_rescue_validate_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_rescue_find_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    skyline_rescue_hint_prompt_template = table.Column<string>(type: "jsonb", nullable: true),
                    game_stop_text = table.Column<string>(type: "text", nullable: true),
                    id = table.Column<int>(type: "integer", nullable: false),
                    game_dead_text = table.Column<string>(type: "text", nullable: true),
                    voice_phrase_band = table.Column<string>(type: "jsonb", nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // The id column has no value-generation annotation, so every insert must
                    // supply id itself; a repeated id fails the insert on this key.
                    table.PrimaryKey("pk_tenant_settings", x => x.id);
                });

            // Not unique. Because id alone is already the primary key, pairs stay distinct anyway,
            // and nothing here stops two rows sharing one tenant_code. id leads the key, so this
            // index serves filters on id, or on id together with tenant_code.
            migrationBuilder.CreateIndex(
                name: "ix_tenant_settings_id_tenant_code",
                table: "tenant_settings",
                columns: new[] { "id", "tenant_code" });
        }
    }
}
