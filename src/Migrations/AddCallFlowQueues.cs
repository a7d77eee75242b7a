/*
 * Creates two PostgreSQL tables, one for call-flow queues and one for agents assigned to them,
 * each with tenant, audit and deletion columns, and undoes this in reverse. Up builds the queues
 * table and its tenant/name index first, then the agents table and its unique queue/user index.
 * Down drops the agents table before the queues table. Entity Framework Core runs Up when applying
 * the migration and Down when reverting it.
 */
#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20261031120000_AddCallFlowQueues")]
    public partial class AddCallFlowQueues : Migration
    {
        /// <summary>
        /// Each table's id is a bigint identity generated by default, so PostgreSQL assigns the
        /// next value unless an insert supplies one explicitly.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The nullable max_waiting_callers and max_wait_seconds columns let a queue have no
            // limit stored. strategy holds at most 32 characters, and name at most 200.
            migrationBuilder.CreateTable(
                name: "call_flow_queues",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    description = table.Column<string>(type: "character varying(512)", maxLength: 512, nullable: true),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
                    strategy = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    max_waiting_callers = table.Column<int>(type: "integer", nullable: true),
                    max_wait_seconds = table.Column<int>(type: "integer", nullable: true),
                    team_id = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    announcement_media_id = table.Column<Guid>(type: "uuid", nullable: true),
                    hold_music_media_id = table.Column<Guid>(type: "uuid", nullable: true),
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
                    // The primary key is the generated id alone, so two rows may share a
                    // tenant_code and name.
                    table.PrimaryKey("pk_call_flow_queues", x => x.id);
                });

            // The tenant_code and name index is not unique. Because tenant_code leads, a lookup by
            // tenant_code alone can use it, but a lookup by name alone cannot use it as a prefix.
            migrationBuilder.CreateIndex(
                name: "ix_call_flow_queues_tenant_code_name",
                table: "call_flow_queues",
                columns: new[] { "tenant_code", "name" });

            // queue_id and user_id are both required, and priority is a non-null integer stored
            // per assignment.
            migrationBuilder.CreateTable(
                name: "call_flow_queue_agents",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    queue_id = table.Column<long>(type: "bigint", nullable: false),
                    user_id = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: false),
                    priority = table.Column<int>(type: "integer", nullable: false),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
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
                    // Agent rows are keyed by their own generated id rather than by the queue and
                    // user pair.
                    table.PrimaryKey("pk_call_flow_queue_agents", x => x.id);
                });

            // The unique index allows each user only one row per queue. For example, a second
            // insert with queue_id 5 and user_id "u1" fails. The index has no filter, so rows with
            // is_deleted set still count.
            migrationBuilder.CreateIndex(
                name: "ix_call_flow_queue_agents_queue_id_user_id",
                table: "call_flow_queue_agents",
                columns: new[] { "queue_id", "user_id" },
                unique: true);
        }

        /// <summary>
        /// Down reverses Up. The agents table is dropped before the queues table, the opposite of
        /// the order they were created in.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "call_flow_queue_agents");

            migrationBuilder.DropTable(
                name: "call_flow_queues");
        }
    }
}
