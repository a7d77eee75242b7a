/*
 * Replaces the call engagement schema. Up drops the existing call_engagements table and rebuilds
 * it with a bigint identity key. It then adds windows, events and moments tables, each linked to
 * that parent by call_engagement_id, and a standalone call_engagement_jobs table. Down drops all
 * five tables and recreates the earlier call_engagements shape, with its uuid key and its unique
 * index on tenant_code, call_id and analysis_version. Neither direction copies rows, so applying
 * or reverting discards the call engagement data held in the dropped tables. The DbContext
 * attribute binds this migration to CyvitixDbContext, and the foreign keys decide the order in
 * which tables are created and dropped.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20261015120000_AddCallEngagementTables")]
    public partial class AddCallEngagementTables : Migration
    {
        /// <summary>
        /// Runs when the migration is applied. The builder calls queue DDL statements in the order
        /// they are written, so this sequence is the order PostgreSQL executes them. The parent
        /// call_engagements table must be created before the three tables whose foreign keys point
        /// at it.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Replaces the single-table call_engagements of AddCallEngagementAndActivityMetadata.
            migrationBuilder.DropTable(
                name: "call_engagements");

            // The rebuilt parent table. id uses identity by default, so PostgreSQL assigns the
            // next bigint when an insert omits it but still accepts an explicit value.
            // customer_score and customer_confidence are required, while every agent_* score
            // column is nullable, so a row can exist with no agent side. status, semantic_status
            // and audio_status are varchar(20), so a 21-character value fails the insert instead
            // of being truncated. duration_ms, window_ms and step_ms are 32-bit integers, which
            // caps each at 2,147,483,647 ms, about 24.8 days.
            migrationBuilder.CreateTable(
                name: "call_engagements",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    scoring_configuration = table.Column<string>(type: "jsonb", nullable: true),
                    scoring_version = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: false),
                    engine_version = table.Column<string>(type: "text", nullable: true),
                    provider = table.Column<string>(type: "text", nullable: true),
                    model = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<string>(type: "character varying(20)", maxLength: 20, nullable: false),
                    semantic_status = table.Column<string>(type: "character varying(20)", maxLength: 20, nullable: false),
                    audio_status = table.Column<string>(type: "character varying(20)", maxLength: 20, nullable: false),
                    duration_ms = table.Column<int>(type: "integer", nullable: false),
                    window_ms = table.Column<int>(type: "integer", nullable: false),
                    step_ms = table.Column<int>(type: "integer", nullable: false),
                    window_count = table.Column<int>(type: "integer", nullable: false),
                    customer_score = table.Column<double>(type: "double precision", nullable: false),
                    customer_confidence = table.Column<double>(type: "double precision", nullable: false),
                    trajectory = table.Column<string>(type: "text", nullable: true),
                    band = table.Column<string>(type: "text", nullable: true),
                    risk_flags = table.Column<List<string>>(type: "text[]", nullable: true),
                    agent_score = table.Column<double>(type: "double precision", nullable: true),
                    agent_confidence = table.Column<double>(type: "double precision", nullable: true),
                    agent_risk_flags = table.Column<List<string>>(type: "text[]", nullable: true),
                    headline = table.Column<string>(type: "text", nullable: true),
                    narrative = table.Column<string>(type: "text", nullable: true),
                    topics_up = table.Column<string>(type: "jsonb", nullable: true),
                    topics_down = table.Column<string>(type: "jsonb", nullable: true),
                    agent_talk_percent = table.Column<double>(type: "double precision", nullable: false),
                    customer_talk_percent = table.Column<double>(type: "double precision", nullable: false),
                    silence_percent = table.Column<double>(type: "double precision", nullable: false),
                    overlap_percent = table.Column<double>(type: "double precision", nullable: false),
                    speaker_turns = table.Column<string>(type: "jsonb", nullable: true),
                    scored_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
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
                    // Only the primary key is declared. Nothing here makes call_id unique, so the
                    // database accepts several rows for the same call, and this migration adds no
                    // index on call_id.
                    table.PrimaryKey("pk_call_engagements", x => x.id);
                });

            // Per-window rows belonging to a parent engagement. start_ms and end_ms are plain
            // integers with no check that start_ms is below end_ms or that both fall inside the
            // parent's duration_ms. call_id repeats the parent's call_id, but no constraint keeps
            // the two equal, so writers must set it consistently. The sub-score and features
            // columns are jsonb, which PostgreSQL parses on write, so malformed JSON is rejected.
            migrationBuilder.CreateTable(
                name: "call_engagement_windows",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    call_engagement_id = table.Column<long>(type: "bigint", nullable: false),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    index = table.Column<int>(type: "integer", nullable: false),
                    start_ms = table.Column<int>(type: "integer", nullable: false),
                    end_ms = table.Column<int>(type: "integer", nullable: false),
                    is_partial = table.Column<bool>(type: "boolean", nullable: false),
                    kind = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: false),
                    customer_score = table.Column<double>(type: "double precision", nullable: false),
                    customer_confidence = table.Column<double>(type: "double precision", nullable: false),
                    customer_sub_scores = table.Column<string>(type: "jsonb", nullable: true),
                    agent_score = table.Column<double>(type: "double precision", nullable: true),
                    agent_confidence = table.Column<double>(type: "double precision", nullable: true),
                    agent_sub_scores = table.Column<string>(type: "jsonb", nullable: true),
                    features = table.Column<string>(type: "jsonb", nullable: true),
                    risk_flags = table.Column<List<string>>(type: "text[]", nullable: true),
                    agent_risk_flags = table.Column<List<string>>(type: "text[]", nullable: true),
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
                    // Each window row gets its own identity id. The window's position is held
                    // separately in index, and no uniqueness rule applies to index within a
                    // parent.
                    table.PrimaryKey("pk_call_engagement_windows", x => x.id);
                    // Ties every window to an existing call_engagements row, so an insert with an
                    // unknown call_engagement_id fails. A hard delete of the parent removes its
                    // windows in the same statement. Setting is_deleted on the parent is an
                    // ordinary update and does not cascade.
                    table.ForeignKey(
                        name: "fk_call_engagement_windows_call_engagements_call_engagement_id",
                        column: x => x.call_engagement_id,
                        principalTable: "call_engagements",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PostgreSQL does not index foreign key columns on its own. This index lets lookups of
            // one parent's windows, and the scan done by a cascade delete, avoid reading the whole
            // table.
            migrationBuilder.CreateIndex(
                name: "ix_call_engagement_windows_call_engagement_id",
                table: "call_engagement_windows",
                column: "call_engagement_id");

            // Timeline events linked to a parent engagement. window_index is a plain integer, not
            // a foreign key to call_engagement_windows, so it is not checked against existing
            // windows. type (varchar(40)) and severity (varchar(20)) are both required.
            // score_delta is nullable, so an event can carry no score change. evidence_segment_ids
            // is a PostgreSQL text[] array mapped from List<string> by the Npgsql provider.
            migrationBuilder.CreateTable(
                name: "call_engagement_events",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    call_engagement_id = table.Column<long>(type: "bigint", nullable: false),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    type = table.Column<string>(type: "character varying(40)", maxLength: 40, nullable: false),
                    window_index = table.Column<int>(type: "integer", nullable: false),
                    start_ms = table.Column<int>(type: "integer", nullable: false),
                    end_ms = table.Column<int>(type: "integer", nullable: false),
                    severity = table.Column<string>(type: "character varying(20)", maxLength: 20, nullable: false),
                    confidence = table.Column<double>(type: "double precision", nullable: false),
                    reason = table.Column<string>(type: "text", nullable: true),
                    evidence_segment_ids = table.Column<List<string>>(type: "text[]", nullable: true),
                    score_delta = table.Column<double>(type: "double precision", nullable: true),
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
                    // Same identity key pattern as the other tables: the database assigns the id
                    // unless the insert supplies one.
                    table.PrimaryKey("pk_call_engagement_events", x => x.id);
                    // Works like the windows cascade. A physical delete of the parent removes its
                    // events, while soft deletion through is_deleted leaves them in place.
                    table.ForeignKey(
                        name: "fk_call_engagement_events_call_engagements_call_engagement_id",
                        column: x => x.call_engagement_id,
                        principalTable: "call_engagements",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Supports fetching all events of one engagement and keeps the cascade delete from
            // scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "ix_call_engagement_events_call_engagement_id",
                table: "call_engagement_events",
                column: "call_engagement_id");

            // Highlighted moments, each tied to a parent engagement. category, title and
            // quote_speaker are required, with limits of 40, 120 and 40 characters, so a
            // 121-character title fails the insert. The reply fields are all nullable, so a moment
            // can have a quote with no reply. The three bookmark_* uuid columns have no foreign
            // keys, so the database checks them against no table. score and delta_vs_average are
            // required doubles, and colour and icon are limited to 16 characters.
            migrationBuilder.CreateTable(
                name: "call_engagement_moments",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    call_engagement_id = table.Column<long>(type: "bigint", nullable: false),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    category = table.Column<string>(type: "character varying(40)", maxLength: 40, nullable: false),
                    title = table.Column<string>(type: "character varying(120)", maxLength: 120, nullable: false),
                    quote_segment_ids = table.Column<List<string>>(type: "text[]", nullable: true),
                    quote_speaker = table.Column<string>(type: "character varying(40)", maxLength: 40, nullable: false),
                    quote = table.Column<string>(type: "text", nullable: true),
                    time_ms = table.Column<int>(type: "integer", nullable: false),
                    window_index = table.Column<int>(type: "integer", nullable: false),
                    reply_speaker = table.Column<string>(type: "character varying(40)", maxLength: 40, nullable: true),
                    reply_segment_ids = table.Column<List<string>>(type: "text[]", nullable: true),
                    reply = table.Column<string>(type: "text", nullable: true),
                    agent_verdict = table.Column<string>(type: "character varying(80)", maxLength: 80, nullable: true),
                    colour = table.Column<string>(type: "character varying(16)", maxLength: 16, nullable: true),
                    icon = table.Column<string>(type: "character varying(16)", maxLength: 16, nullable: true),
                    score = table.Column<double>(type: "double precision", nullable: false),
                    delta_vs_average = table.Column<double>(type: "double precision", nullable: false),
                    bookmark_activity_id = table.Column<Guid>(type: "uuid", nullable: true),
                    bookmark_event_id = table.Column<Guid>(type: "uuid", nullable: true),
                    bookmark_rule_id = table.Column<Guid>(type: "uuid", nullable: true),
                    reason = table.Column<string>(type: "text", nullable: true),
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
                    // Primary key on id only. No uniqueness rule covers call_engagement_id with
                    // window_index or time_ms, so several moments at the same point are allowed.
                    table.PrimaryKey("pk_call_engagement_moments", x => x.id);
                    // Moments are removed with their parent on a hard delete, as windows and
                    // events are. None of the three child tables can therefore hold rows for a
                    // call_engagements id that no longer exists.
                    table.ForeignKey(
                        name: "fk_call_engagement_moments_call_engagements_call_engagement_id",
                        column: x => x.call_engagement_id,
                        principalTable: "call_engagements",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Foreign key index, added for the same reason as the ones on windows and events.
            migrationBuilder.CreateIndex(
                name: "ix_call_engagement_moments_call_engagement_id",
                table: "call_engagement_moments",
                column: "call_engagement_id");

            // Per-call processing state kept apart from call_engagements. It has no
            // call_engagement_id and no foreign key, so a job row can exist before or without any
            // engagement row, and the two are matched only by the call_id value. The nullable
            // ready and checked timestamps are independent columns with no ordering check between
            // them. attempts is required and has no database default, so a raw insert that omits
            // it fails. semantic_output is jsonb, and the blob URL columns are unbounded text.
            migrationBuilder.CreateTable(
                name: "call_engagement_jobs",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    call_record_id = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    status = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: false),
                    transcript_ready_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    summary_ready_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    audio_ready_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    analysed_with_audio_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    mic_blob_url = table.Column<string>(type: "text", nullable: true),
                    speaker_blob_url = table.Column<string>(type: "text", nullable: true),
                    call_direction = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: true),
                    call_medium = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: true),
                    duration_ms = table.Column<int>(type: "integer", nullable: true),
                    engagement_enabled = table.Column<bool>(type: "boolean", nullable: true),
                    licence_source = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: true),
                    licence_checked_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    semantic_output = table.Column<string>(type: "jsonb", nullable: true),
                    semantic_status = table.Column<string>(type: "character varying(80)", maxLength: 80, nullable: true),
                    semantic_provider = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    semantic_model = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: true),
                    last_job_id = table.Column<Guid>(type: "uuid", nullable: true),
                    last_job_sent_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    engine_version = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    attempts = table.Column<int>(type: "integer", nullable: false),
                    next_attempt_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    last_error = table.Column<string>(type: "text", nullable: true),
                    scored_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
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
                    // Only a primary key. call_id is neither unique nor indexed here, so the
                    // schema allows more than one job per call, and a lookup by call_id has no
                    // index to use.
                    table.PrimaryKey("pk_call_engagement_jobs", x => x.id);
                });
        }

        /// <summary>
        /// Runs when this migration is reverted. It drops every table Up created and then restores
        /// the earlier call_engagements layout. Rows in the dropped tables are lost, and the
        /// restored table starts empty.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Child tables are dropped first because the foreign keys of events, moments and
            // windows still reference call_engagements. PostgreSQL refuses to drop a referenced
            // table unless CASCADE is requested, and this call does not request it.
            migrationBuilder.DropTable(
                name: "call_engagement_events");

            // call_engagement_jobs has no foreign keys in either direction, so its place among the
            // drops does not matter.
            migrationBuilder.DropTable(
                name: "call_engagement_jobs");

            // Dropping moments also removes its foreign key and its call_engagement_id index.
            migrationBuilder.DropTable(
                name: "call_engagement_moments");

            // Last of the referencing tables. Once it is gone, no foreign key points at
            // call_engagements.
            migrationBuilder.DropTable(
                name: "call_engagement_windows");

            // The bigint-keyed parent can now be dropped without error, because every table that
            // referenced it has already been removed.
            migrationBuilder.DropTable(
                name: "call_engagements");

            // Recreates the earlier single-table shape. Its uuid id has no value generation in the
            // database, so every insert must supply it. organization_id, tenant_code,
            // analysis_version and both candidate counts are required. Its column names and types
            // differ from the table built in Up, so code mapped to the newer layout will not match
            // this table after a revert.
            migrationBuilder.CreateTable(
                name: "call_engagements",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    organization_id = table.Column<Guid>(type: "uuid", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: false),
                    call_id = table.Column<double>(type: "double precision", nullable: false),
                    analysis_version = table.Column<int>(type: "integer", nullable: false),
                    bucket_sec = table.Column<double>(type: "double precision", nullable: true),
                    candidate_count = table.Column<int>(type: "integer", nullable: false),
                    accepted_candidate_count = table.Column<int>(type: "integer", nullable: false),
                    audio_status = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: true),
                    video_status = table.Column<string>(type: "character varying(30)", maxLength: 30, nullable: false),
                    summary = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    coach_summary = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    pcm_url = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    player_frames_url = table.Column<string>(type: "jsonb", nullable: true),
                    engagement_video_url = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    analysis_from = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    video_url = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    analyzed_video_url = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    waveform_url = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    waveform_available = table.Column<bool>(type: "boolean", nullable: false),
                    waveform_cached_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // The name pk_call_engagements is reused here. In PostgreSQL the primary key's
                    // index shares the schema's relation namespace, so the name is free only
                    // because the bigint-keyed table holding it was dropped above.
                    table.PrimaryKey("pk_call_engagements", x => x.id);
                });

            // Restores the uniqueness rule of the earlier table: at most one row per combination
            // of tenant_code, call_id and analysis_version, so a second insert with the same three
            // values fails. The table built in Up has no matching index.
            migrationBuilder.CreateIndex(
                name: "ix_call_engagements_tenant_code_call_id_analysis_version",
                table: "call_engagements",
                columns: new[] { "tenant_code", "call_id", "analysis_version" },
                unique: true);
        }
    }
}
