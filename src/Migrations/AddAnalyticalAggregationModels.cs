/*
 * Defines an Entity Framework Core migration that, on Up, creates four PostgreSQL tables and adds
 * a non-nullable priority column to the existing bookmark_rules table. Three tables hold per-day
 * usage counters and one holds user session periods. Each table is keyed by a uuid id and carries
 * tenant_code plus audit and soft-delete columns. Each daily table gets single-column indexes on
 * date and tenant_code and a unique composite index ending in date, which allows one row per scope
 * per date value. Down reverses the same five changes, and in doing so discards all data the new
 * tables and column hold.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class AddAnalyticalAggregationModels : Migration
    {
        /// <summary>
        /// Creates the daily team, tenant and user usage tables and the user active periods, and
        /// gives bookmark rules a priority. The bookmark usage tables and the bookmark event
        /// actions' call links need call_logs and the uuid bookmark rule keys, so they come with
        /// EntityV2MIgrations.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // One row of counters per team and date. The id has no database default, so every
            // insert must supply it. Counts are integer, while second totals are bigint because
            // integer stops at 2,147,483,647, about 68 years of seconds, which summed durations
            // could pass. No column declares a default, so every non-nullable value must be sent;
            // EF Core sends 0 for an unset int or double. PostgreSQL rejects, rather than
            // truncates, a tenant_code or audit user value longer than 55 characters.
            migrationBuilder.CreateTable(
                name: "daily_team_usages",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    team_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    total_calls = table.Column<int>(type: "integer", nullable: false),
                    inbound_calls = table.Column<int>(type: "integer", nullable: false),
                    outbound_calls = table.Column<int>(type: "integer", nullable: false),
                    successful_calls = table.Column<int>(type: "integer", nullable: false),
                    failed_calls = table.Column<int>(type: "integer", nullable: false),
                    total_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_talk_time_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_hold_time_seconds = table.Column<long>(type: "bigint", nullable: false),
                    domestic_calls = table.Column<int>(type: "integer", nullable: false),
                    international_calls = table.Column<int>(type: "integer", nullable: false),
                    average_disposition_score = table.Column<double>(type: "double precision", nullable: false),
                    average_sentiment_score = table.Column<double>(type: "double precision", nullable: false),
                    active_users = table.Column<int>(type: "integer", nullable: false),
                    top_performer_user_id = table.Column<string>(type: "text", nullable: true),
                    total_bookmark_events = table.Column<int>(type: "integer", nullable: false),
                    total_actions_assigned = table.Column<int>(type: "integer", nullable: false),
                    actions_completed = table.Column<int>(type: "integer", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    action_completion_rate = table.Column<double>(type: "double precision", nullable: false),
                    actions_overdue = table.Column<int>(type: "integer", nullable: false),
                    actions_pending = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // The key is only the surrogate id; the one-row-per-team-per-date rule comes
                    // from the unique index below.
                    table.PrimaryKey("pk_daily_team_usages", x => x.id);
                });

            // Serves date-range scans that span every tenant and team.
            migrationBuilder.CreateIndex(
                name: "ix_daily_team_usages_date",
                table: "daily_team_usages",
                column: "date");

            // Serves queries that filter by tenant alone.
            migrationBuilder.CreateIndex(
                name: "ix_daily_team_usages_tenant_code",
                table: "daily_team_usages",
                column: "tenant_code");

            // A B-tree on (tenant_code, team_id) helps filters on tenant_code, or on tenant_code
            // and team_id together, but not on team_id alone, because it is ordered by its
            // leftmost column first.
            migrationBuilder.CreateIndex(
                name: "ix_daily_team_usages_tenant_code_team_id",
                table: "daily_team_usages",
                columns: new[] { "tenant_code", "team_id" });

            // Allows at most one row per tenant, team and date. Because date is timestamptz, the
            // index compares exact instants: rows at midnight and at one second past midnight of
            // the same day both fit, so one row per day holds only if every writer stores the same
            // time of day. PostgreSQL treats NULLs as distinct here, so rows with a null
            // tenant_code or team_id are not limited. An upsert should target these three columns.
            migrationBuilder.CreateIndex(
                name: "ix_daily_team_usages_tenant_code_team_id_date",
                table: "daily_team_usages",
                columns: new[] { "tenant_code", "team_id", "date" },
                unique: true);

            // Per-user, per-date counters with the same audit layout as the team table. They add
            // wrap-up time, a domestic and international duration split, and separate customer and
            // agent sentiment averages. They also track platform activity such as views, actions
            // and active time. Average columns are non-nullable doubles, so a day with no calls
            // must still store a number, which is 0 when the entity property is left unset.
            migrationBuilder.CreateTable(
                name: "daily_user_usages",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    total_calls = table.Column<int>(type: "integer", nullable: false),
                    inbound_calls = table.Column<int>(type: "integer", nullable: false),
                    outbound_calls = table.Column<int>(type: "integer", nullable: false),
                    successful_calls = table.Column<int>(type: "integer", nullable: false),
                    failed_calls = table.Column<int>(type: "integer", nullable: false),
                    total_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_talk_time_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_hold_time_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_wrap_up_time_seconds = table.Column<long>(type: "bigint", nullable: false),
                    domestic_calls = table.Column<int>(type: "integer", nullable: false),
                    international_calls = table.Column<int>(type: "integer", nullable: false),
                    domestic_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    international_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    top_international_country = table.Column<string>(type: "text", nullable: true),
                    average_disposition_score = table.Column<double>(type: "double precision", nullable: false),
                    average_sentiment_score = table.Column<double>(type: "double precision", nullable: false),
                    customer_sentiment_avg = table.Column<double>(type: "double precision", nullable: false),
                    agent_sentiment_avg = table.Column<double>(type: "double precision", nullable: false),
                    active_time_seconds = table.Column<long>(type: "bigint", nullable: false),
                    bookmark_events_triggered = table.Column<int>(type: "integer", nullable: false),
                    call_log_view_count = table.Column<int>(type: "integer", nullable: false),
                    total_platform_actions = table.Column<int>(type: "integer", nullable: false),
                    actions_assigned = table.Column<int>(type: "integer", nullable: false),
                    actions_completed = table.Column<int>(type: "integer", nullable: false),
                    avg_action_completion_time_seconds = table.Column<long>(type: "bigint", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    action_completion_rate = table.Column<double>(type: "double precision", nullable: false),
                    actions_overdue = table.Column<int>(type: "integer", nullable: false),
                    actions_pending = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // The surrogate key only; uniqueness per user and date is enforced by the
                    // index at the end of this group.
                    table.PrimaryKey("pk_daily_user_usages", x => x.id);
                });

            // Serves date-range reads across all tenants and users.
            migrationBuilder.CreateIndex(
                name: "ix_daily_user_usages_date",
                table: "daily_user_usages",
                column: "date");

            // Serves queries that filter by tenant alone.
            migrationBuilder.CreateIndex(
                name: "ix_daily_user_usages_tenant_code",
                table: "daily_user_usages",
                column: "tenant_code");

            // Serves lookups of one user's history within a tenant, and through its leftmost
            // column, tenant-only filters too.
            migrationBuilder.CreateIndex(
                name: "ix_daily_user_usages_tenant_code_user_id",
                table: "daily_user_usages",
                columns: new[] { "tenant_code", "user_id" });

            // At most one row per tenant, user and exact date value. Rows with a null tenant_code
            // or user_id are not limited, because PostgreSQL treats NULLs as distinct in unique
            // indexes.
            migrationBuilder.CreateIndex(
                name: "ix_daily_user_usages_tenant_code_user_id_date",
                table: "daily_user_usages",
                columns: new[] { "tenant_code", "user_id", "date" },
                unique: true);

            // Per-tenant, per-date counters. They add recording, transcription and storage totals
            // and have no team or user column, so tenant_code alone sets the scope.
            // storage_used_bytes is bigint because integer stops just under 2 GiB.
            // international_call_countries is jsonb, mapped to a string, so PostgreSQL parses it
            // on write and rejects text that is not valid JSON. Only null or well-formed JSON text
            // can be saved.
            migrationBuilder.CreateTable(
                name: "daily_tenant_usages",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    total_calls = table.Column<int>(type: "integer", nullable: false),
                    inbound_calls = table.Column<int>(type: "integer", nullable: false),
                    outbound_calls = table.Column<int>(type: "integer", nullable: false),
                    successful_calls = table.Column<int>(type: "integer", nullable: false),
                    failed_calls = table.Column<int>(type: "integer", nullable: false),
                    total_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_recording_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_transcription_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    domestic_calls = table.Column<int>(type: "integer", nullable: false),
                    international_calls = table.Column<int>(type: "integer", nullable: false),
                    domestic_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    international_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    international_call_countries = table.Column<string>(type: "jsonb", nullable: true),
                    average_disposition_score = table.Column<double>(type: "double precision", nullable: false),
                    average_sentiment_score = table.Column<double>(type: "double precision", nullable: false),
                    active_users = table.Column<int>(type: "integer", nullable: false),
                    total_bookmark_events = table.Column<int>(type: "integer", nullable: false),
                    storage_used_bytes = table.Column<long>(type: "bigint", nullable: false),
                    total_actions_triggered = table.Column<int>(type: "integer", nullable: false),
                    actions_completed = table.Column<int>(type: "integer", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    action_completion_rate = table.Column<double>(type: "double precision", nullable: false),
                    actions_overdue = table.Column<int>(type: "integer", nullable: false),
                    actions_pending = table.Column<int>(type: "integer", nullable: false)
                },
                constraints: table =>
                {
                    // The surrogate key only; the tenant-and-date rule is the unique index below.
                    table.PrimaryKey("pk_daily_tenant_usages", x => x.id);
                });

            // Serves date-range reads across tenants.
            migrationBuilder.CreateIndex(
                name: "ix_daily_tenant_usages_date",
                table: "daily_tenant_usages",
                column: "date");

            // Serves reads of one tenant's rows.
            migrationBuilder.CreateIndex(
                name: "ix_daily_tenant_usages_tenant_code",
                table: "daily_tenant_usages",
                column: "tenant_code");

            // One row per tenant per exact date value. A null tenant_code escapes the rule, since
            // NULLs count as distinct.
            migrationBuilder.CreateIndex(
                name: "ix_daily_tenant_usages_tenant_code_date",
                table: "daily_tenant_usages",
                columns: new[] { "tenant_code", "date" },
                unique: true);

            // One row per user session. session_end is nullable, so a session still open is stored
            // with no end. No unique index covers this table, so a user may have many rows, and
            // nothing in the schema stops several of them from having is_active true. The schema
            // also does not link total_duration_seconds to active plus idle time; any such
            // relation rests with the writer.
            migrationBuilder.CreateTable(
                name: "user_active_periods",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    session_start = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    session_end = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    active_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    idle_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    device_type = table.Column<string>(type: "text", nullable: true),
                    client_type = table.Column<string>(type: "text", nullable: true),
                    ip_address = table.Column<string>(type: "text", nullable: true),
                    user_agent = table.Column<string>(type: "text", nullable: true),
                    calls_made = table.Column<int>(type: "integer", nullable: false),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
                    last_activity_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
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
                    // The surrogate id is the only key; sessions have no natural key.
                    table.PrimaryKey("pk_user_active_periods", x => x.id);
                });

            // PostgreSQL B-tree indexes include NULLs, so this index can serve both ended-in-range
            // queries and session_end IS NULL lookups for open sessions.
            migrationBuilder.CreateIndex(
                name: "ix_user_active_periods_session_end",
                table: "user_active_periods",
                column: "session_end");

            // Serves time-window scans over session starts across tenants.
            migrationBuilder.CreateIndex(
                name: "ix_user_active_periods_session_start",
                table: "user_active_periods",
                column: "session_start");

            // Serves reads of one tenant's sessions.
            migrationBuilder.CreateIndex(
                name: "ix_user_active_periods_tenant_code",
                table: "user_active_periods",
                column: "tenant_code");

            // Lets a query for one user's active or inactive sessions within a tenant be answered
            // from the index, without a scan of that user's full history.
            migrationBuilder.CreateIndex(
                name: "ix_user_active_periods_tenant_code_user_id_is_active",
                table: "user_active_periods",
                columns: new[] { "tenant_code", "user_id", "is_active" });

            // Orders each user's sessions by start within a tenant, so the latest session, or a
            // start-time range, can be read in index order.
            migrationBuilder.CreateIndex(
                name: "ix_user_active_periods_tenant_code_user_id_session_start",
                table: "user_active_periods",
                columns: new[] { "tenant_code", "user_id", "session_start" });

            // A non-nullable column added to a table that already has rows needs a default.
            // PostgreSQL fills every existing bookmark rule with 0, and 0 stays the column default
            // for inserts that omit priority.
            migrationBuilder.AddColumn<int>(
                name: "priority",
                table: "bookmark_rules",
                type: "integer",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table drops its indexes with it. No foreign keys link these four tables,
            // so their drop order is free.
            migrationBuilder.DropTable(
                name: "daily_team_usages");

            // Removes the tenant daily rows and their unique tenant-and-date index.
            migrationBuilder.DropTable(
                name: "daily_tenant_usages");

            // Removes the user daily rows and their indexes.
            migrationBuilder.DropTable(
                name: "daily_user_usages");

            // Removes all recorded sessions, open ones included.
            migrationBuilder.DropTable(
                name: "user_active_periods");

            // This discards every rule's priority. Running Up again restores the column with 0 for
            // each rule, not the earlier values.
            migrationBuilder.DropColumn(
                name: "priority",
                table: "bookmark_rules");
        }
    }
}
