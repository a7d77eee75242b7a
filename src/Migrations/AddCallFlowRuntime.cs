/*
 * Creates, in PostgreSQL, the ten tables behind business-hour schedules, versioned call flows,
 * their per-call executions and queue entries, and drops them again on rollback. Up builds each
 * table with an identity bigint key and the same trailing block of tenant, audit and soft-delete
 * columns, then adds that table's indexes right after it. Links between tables, such as
 * schedule_id, flow_id, flow_version_id and execution_id, are plain columns backed only by
 * indexes, so the database enforces none of them. Only two indexes are unique: version numbers per
 * flow and node keys per flow version.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddCallFlowRuntime : Migration
    {
        /// <summary>
        /// Runs when the migration is applied. Each CreateTable is followed by the CreateIndex
        /// calls for that table, because an index can only be built on a table that already exists.
        /// The tables themselves could go in any order, since none declares a foreign key to
        /// another.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Schedules are owned by a pair of strings, owner_type and owner_id, rather than by a
            // foreign key. time_zone is stored as text and not checked by the database, and a
            // value longer than 64 characters makes PostgreSQL reject the insert rather than
            // truncate it. is_active, is_default and is_deleted are non-null with no database
            // default, so a raw insert that omits them fails.
            migrationBuilder.CreateTable(
                name: "business_schedules",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    owner_type = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    owner_id = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    time_zone = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: false),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
                    is_default = table.Column<bool>(type: "boolean", nullable: false),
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
                    // The identity column above is GENERATED BY DEFAULT. PostgreSQL assigns the
                    // next sequence value when id is omitted, but it still accepts an explicit id,
                    // and an explicitly inserted id does not advance the sequence.
                    table.PrimaryKey("pk_business_schedules", x => x.id);
                });

            // Non-unique and led by tenant_code, so it serves lookups by tenant alone, by tenant
            // and owner_type, or by all three, but not by owner_id alone. Nothing here stops one
            // owner from having several rows with is_default set. Rows whose tenant_code is null
            // are matched only by an IS NULL test, never by an equality comparison.
            migrationBuilder.CreateIndex(
                name: "ix_business_schedules_tenant_code_owner_type_owner_id",
                table: "business_schedules",
                columns: new[] { "tenant_code", "owner_type", "owner_id" });

            // Weekly opening periods of a schedule. day_of_week, start_time and end_time are all
            // strings, so the database neither orders nor validates them. For example, a row with
            // start_time 17:00 and end_time 09:00 is stored as given, so any comparison has to
            // parse the values in application code.
            migrationBuilder.CreateTable(
                name: "business_schedule_periods",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    schedule_id = table.Column<long>(type: "bigint", nullable: false),
                    day_of_week = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    start_time = table.Column<string>(type: "character varying(16)", maxLength: 16, nullable: false),
                    end_time = table.Column<string>(type: "character varying(16)", maxLength: 16, nullable: false),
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
                    table.PrimaryKey("pk_business_schedule_periods", x => x.id);
                });

            // Lets all periods of one schedule be fetched with an index seek. schedule_id is not a
            // foreign key, so deleting or soft-deleting a schedule leaves its period rows in place
            // unless application code removes them.
            migrationBuilder.CreateIndex(
                name: "ix_business_schedule_periods_schedule_id",
                table: "business_schedule_periods",
                column: "schedule_id");

            // Date-specific exceptions to a schedule. is_closed is required, while start_time and
            // end_time may be null, so a row can carry no hours at all. holiday_date is a
            // timestamp with time zone rather than a date, so the stored value carries a time part
            // as well as a day.
            migrationBuilder.CreateTable(
                name: "business_schedule_holidays",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    schedule_id = table.Column<long>(type: "bigint", nullable: false),
                    name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    holiday_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    is_closed = table.Column<bool>(type: "boolean", nullable: false),
                    start_time = table.Column<string>(type: "character varying(16)", maxLength: 16, nullable: true),
                    end_time = table.Column<string>(type: "character varying(16)", maxLength: 16, nullable: true),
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
                    table.PrimaryKey("pk_business_schedule_holidays", x => x.id);
                });

            // Ordered by schedule_id and then holiday_date, so a query for one schedule's holidays
            // within a date range can seek to the schedule and scan only that range. The index is
            // not unique, so two rows for the same schedule and instant are both accepted.
            migrationBuilder.CreateIndex(
                name: "ix_business_schedule_holidays_schedule_id_holiday_date",
                table: "business_schedule_holidays",
                columns: new[] { "schedule_id", "holiday_date" });

            // One row per call flow. scope_id may be null here, unlike in call_flow_assignments,
            // where it is required. draft_version and published_version are nullable integers, and
            // no constraint ties them to any row of call_flow_versions, so keeping them in step is
            // left to application code.
            migrationBuilder.CreateTable(
                name: "call_flow_definitions",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    scope_type = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    scope_id = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    enabled = table.Column<bool>(type: "boolean", nullable: false),
                    draft_version = table.Column<int>(type: "integer", nullable: true),
                    published_version = table.Column<int>(type: "integer", nullable: true),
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
                    table.PrimaryKey("pk_call_flow_definitions", x => x.id);
                });

            // Follows the same leading-column rule as the schedule index: it helps queries that
            // filter on tenant_code first. Because scope_id is nullable in this table, a
            // definition with no scope is matched only by a predicate written with IS NULL.
            migrationBuilder.CreateIndex(
                name: "ix_call_flow_definitions_tenant_code_scope_type_scope_id",
                table: "call_flow_definitions",
                columns: new[] { "tenant_code", "scope_type", "scope_id" });

            // Numbered versions of a flow. entry_node_key names a node by its node_key within the
            // version rather than by id, and its length matches node_key's 128 characters. status
            // is free text of up to 32 characters, and published_at and published_by are nullable,
            // so a row can exist without either being set.
            migrationBuilder.CreateTable(
                name: "call_flow_versions",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    flow_id = table.Column<long>(type: "bigint", nullable: false),
                    version_number = table.Column<int>(type: "integer", nullable: false),
                    status = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    entry_node_key = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    published_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    published_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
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
                    table.PrimaryKey("pk_call_flow_versions", x => x.id);
                });

            // Unique, so a flow cannot hold two versions with the same version_number. The index
            // is not filtered on is_deleted, so a soft-deleted version still occupies its number:
            // with version 3 marked deleted, inserting another version 3 for that flow fails.
            migrationBuilder.CreateIndex(
                name: "ix_call_flow_versions_flow_id_version_number",
                table: "call_flow_versions",
                columns: new[] { "flow_id", "version_number" },
                unique: true);

            // Nodes of one flow version, linked to each other by key. next_node_key, true_node_key
            // and false_node_key hold node_key values of other nodes, and nothing in the schema
            // checks that the target exists. config_json is jsonb, so PostgreSQL rejects text that
            // is not valid JSON, while the entity side sees it as a plain string.
            migrationBuilder.CreateTable(
                name: "call_flow_nodes",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    flow_version_id = table.Column<long>(type: "bigint", nullable: false),
                    node_key = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    node_type = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: false),
                    config_json = table.Column<string>(type: "jsonb", nullable: true),
                    next_node_key = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    true_node_key = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    false_node_key = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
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
                    table.PrimaryKey("pk_call_flow_nodes", x => x.id);
                });

            // Unique per version, so a node_key reference such as entry_node_key or next_node_key
            // resolves to at most one node within a version. The same key may reappear in another
            // version of the flow. As with versions, soft-deleted nodes still hold their key.
            migrationBuilder.CreateIndex(
                name: "ix_call_flow_nodes_flow_version_id_node_key",
                table: "call_flow_nodes",
                columns: new[] { "flow_version_id", "node_key" },
                unique: true);

            // Binds a flow to a scope, with both scope_type and scope_id required here. enabled on
            // this table is a column of its own, separate from the enabled column on
            // call_flow_definitions.
            migrationBuilder.CreateTable(
                name: "call_flow_assignments",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    flow_id = table.Column<long>(type: "bigint", nullable: false),
                    scope_type = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    scope_id = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    enabled = table.Column<bool>(type: "boolean", nullable: false),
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
                    table.PrimaryKey("pk_call_flow_assignments", x => x.id);
                });

            // Not unique, so the same scope can carry several assignment rows, even for different
            // flows; choosing among them is left to the code that reads this table. Because the
            // index leads with tenant_code, a lookup for one tenant's scope becomes an index seek.
            migrationBuilder.CreateIndex(
                name: "ix_call_flow_assignments_tenant_code_scope_type_scope_id",
                table: "call_flow_assignments",
                columns: new[] { "tenant_code", "scope_type", "scope_id" });

            // One row per run of a flow on a call. It stores both flow_id and flow_version_id, so
            // the exact version that ran is recorded alongside the flow. call_log_id is a required
            // uuid, while call_sid is optional. failure_reason is capped at 512 characters, so a
            // 600-character message makes the write fail rather than being cut. screen_json is
            // jsonb and must be valid JSON when set.
            migrationBuilder.CreateTable(
                name: "call_flow_executions",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    call_log_id = table.Column<Guid>(type: "uuid", nullable: false),
                    call_sid = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    flow_id = table.Column<long>(type: "bigint", nullable: false),
                    flow_version_id = table.Column<long>(type: "bigint", nullable: false),
                    status = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    current_node_key = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    started_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    completed_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    failure_reason = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    from_number = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: true),
                    to_number = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: true),
                    screen_json = table.Column<string>(type: "jsonb", nullable: true),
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
                    table.PrimaryKey("pk_call_flow_executions", x => x.id);
                });

            // Finds the executions for one call log entry. It is not unique, so one call_log_id
            // can have more than one execution.
            migrationBuilder.CreateIndex(
                name: "ix_call_flow_executions_call_log_id",
                table: "call_flow_executions",
                column: "call_log_id");

            // Finds an execution from its call_sid within a tenant. Rows with a null call_sid are
            // still kept in the index, but an equality lookup never returns them.
            migrationBuilder.CreateIndex(
                name: "ix_call_flow_executions_tenant_code_call_sid",
                table: "call_flow_executions",
                columns: new[] { "tenant_code", "call_sid" });

            // Per-node trace rows of an execution. node_key and node_type are stored as text
            // rather than as a reference to a call_flow_nodes row, so each step keeps its own
            // record of the key and type. completed_at, result and error_code are nullable, so a
            // step row can be written before its outcome is known and filled in later.
            migrationBuilder.CreateTable(
                name: "call_flow_execution_steps",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    execution_id = table.Column<long>(type: "bigint", nullable: false),
                    node_key = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    node_type = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: false),
                    started_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    completed_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    result = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    error_code = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    metadata_json = table.Column<string>(type: "jsonb", nullable: true),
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
                    table.PrimaryKey("pk_call_flow_execution_steps", x => x.id);
                });

            // Supports loading all steps of one execution. The index does not include started_at,
            // so returning the steps in time order needs a sort after the lookup.
            migrationBuilder.CreateIndex(
                name: "ix_call_flow_execution_steps_execution_id",
                table: "call_flow_execution_steps",
                column: "execution_id");

            // A call waiting in a queue. queue_id is a string identifier rather than a numeric
            // key. execution_id ties the entry to a flow execution, and call_log_id ties it to the
            // call. attempt_count is a required integer with no database default, so every insert
            // must supply it; EF Core sends the entity's value, which is 0 when left untouched.
            migrationBuilder.CreateTable(
                name: "queue_entries",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    call_log_id = table.Column<Guid>(type: "uuid", nullable: false),
                    execution_id = table.Column<long>(type: "bigint", nullable: false),
                    queue_id = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    call_sid = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    status = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    enqueued_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    answered_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    ended_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    exit_reason = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    assigned_user_id = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    attempt_count = table.Column<int>(type: "integer", nullable: false),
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
                    table.PrimaryKey("pk_queue_entries", x => x.id);
                });

            // Finds queue entries by call. It is not unique, so one call may have several entries.
            migrationBuilder.CreateIndex(
                name: "ix_queue_entries_call_log_id",
                table: "queue_entries",
                column: "call_log_id");

            // Ordered by tenant, then status, then enqueue time. A query filtering tenant_code and
            // status by equality and ordering by enqueued_at can therefore read rows straight from
            // the index in arrival order and stop after the first row when only the oldest is
            // wanted.
            migrationBuilder.CreateIndex(
                name: "ix_queue_entries_tenant_code_status_enqueued_at",
                table: "queue_entries",
                columns: new[] { "tenant_code", "status", "enqueued_at" });
        }

        /// <summary>
        /// Rolls the migration back by dropping the ten tables created in Up, which loses all data
        /// they hold. Dropping a table in PostgreSQL also drops its indexes, so no DropIndex calls
        /// are needed.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The drops run in alphabetical order rather than child-before-parent. This works
            // because no table here declares a foreign key; adding one in Up would require the
            // referencing table to be dropped before the table it references.
            migrationBuilder.DropTable("business_schedule_holidays");
            migrationBuilder.DropTable("business_schedule_periods");
            migrationBuilder.DropTable("business_schedules");
            migrationBuilder.DropTable("call_flow_assignments");
            migrationBuilder.DropTable("call_flow_definitions");
            migrationBuilder.DropTable("call_flow_execution_steps");
            migrationBuilder.DropTable("call_flow_executions");
            migrationBuilder.DropTable("call_flow_nodes");
            migrationBuilder.DropTable("call_flow_versions");
            migrationBuilder.DropTable("queue_entries");
        }
    }
}
