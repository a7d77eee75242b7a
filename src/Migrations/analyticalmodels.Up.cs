/*
 * Creates the analytics schema in one Up step. It adds bookmark definitions, per-date trending
 * counters for those bookmarks, bookmark matches on call records, per-contact call insights,
 * per-user daily insight documents and user statuses. Every table is keyed on its id together with
 * a tenant code, so the same id may repeat across tenants. Only trending_bookmarks references
 * another table. Its foreign key needs bookmarks to exist first, which fixes the order of the
 * first two CreateTable calls. The other tables link to calls, contacts, users or templates only
 * through plain text columns that the database never checks.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20231123073218_analytical-models")]
    public partial class analyticalmodels : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {           
            // The analytical bookmarks, which analytic-bookmark-remove drops again.
            migrationBuilder.CreateTable(
                name: "bookmarks",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    tenant_code = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    colour = table.Column<string>(type: "text", nullable: true),
                    icon = table.Column<string>(type: "text", nullable: true),
                    bookmark_type = table.Column<string>(type: "text", nullable: false),
                    is_system_defined = table.Column<bool>(type: "boolean", nullable: false),
                    is_archived = table.Column<bool>(type: "boolean", nullable: false),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    triggered_by = table.Column<string>(type: "text", nullable: false),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    last_modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // The trending_bookmarks foreign key names id and tenant_code in this same
                    // order. Any change to this key has to be matched in that reference.
                    table.PrimaryKey("pk_bookmarks", x => new { x.id, x.tenant_code });
                });

            // Each row holds one counter: count is a non-null bigint tallied against a non-null
            // date. bookmark_id is nullable. PostgreSQL does not check a composite foreign key
            // when any of its columns is null, so a row with no bookmark_id is accepted without a
            // matching bookmark.
            migrationBuilder.CreateTable(
                name: "trending_bookmarks",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    bookmark_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    count = table.Column<long>(type: "bigint", nullable: false),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // An id only has to be unique within one tenant, so the same id may appear
                    // again under another tenant_code.
                    table.PrimaryKey("pk_trending_bookmarks", x => new { x.id, x.tenant_code });
                    // The key reuses tenant_code, so a row can only point to a bookmark of its own
                    // tenant, and deleting that bookmark deletes its trending rows.
                    table.ForeignKey(
                        name: "fk_trending_bookmarks_bookmarks_bookmark_id1_bookmark_tenant_c",
                        columns: x => new { x.bookmark_id, x.tenant_code },
                        principalTable: "bookmarks",
                        principalColumns: new[] { "id", "tenant_code" },
                        onDelete: ReferentialAction.Cascade);
                });


            // Within a tenant, a bookmark can have at most one counter row per date value, so a
            // writer must update that row rather than insert a second. date is a timestamp, so two
            // times on the same day do not collide. Rows with a null bookmark_id never collide
            // either, because PostgreSQL treats nulls as distinct here. The leading bookmark_id
            // and tenant_code columns also serve lookups along the foreign key.
            migrationBuilder.CreateIndex(
                name: "ix_trending_bookmarks_bookmark_id_tenant_code_date",
                table: "trending_bookmarks",
                columns: new[] { "bookmark_id", "tenant_code", "date" },
                unique: true);

            // Links a call record to a bookmark and a template. All three ids are nullable text
            // with no foreign key, so nothing here checks that the referenced rows exist.
            migrationBuilder.CreateTable(
                name: "analysed_bookmarks",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    call_record_id = table.Column<string>(type: "text", nullable: true),
                    bookmark_id = table.Column<string>(type: "text", nullable: true),
                    template_id = table.Column<string>(type: "text", nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // is_deleted is required while deleted_date_time stays nullable. A
                    // soft-deleted row therefore still holds its key and its place in the unique
                    // index below.
                    table.PrimaryKey("pk_analysed_bookmarks", x => new { x.id, x.tenant_code });
                });

            // tenant_code is not part of this index, so a given call_record_id and bookmark_id
            // pair can exist only once in the whole table. This holds across tenants and includes
            // soft-deleted rows. A pair with a null in either column never conflicts.
            migrationBuilder.CreateIndex(
                name: "ix_analysed_bookmarks_call_record_id_bookmark_id",
                table: "analysed_bookmarks",
                columns: new[] { "call_record_id", "bookmark_id" },
                unique: true);

            // One row of call statistics per contact. Durations are bigint seconds, call counts
            // are integer, and the two averages are single-precision real. Every counter and both
            // last-call dates are non-null, so each insert must supply them.
            migrationBuilder.CreateTable(
                name: "insights",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    contact_id = table.Column<string>(type: "text", nullable: true),
                    contact_no = table.Column<string>(type: "text", nullable: true),
                    total_call_length_in_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_call_recording_length_in_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_call_transcription_length_in_seconds = table.Column<long>(type: "bigint", nullable: false),
                    total_no_of_calls = table.Column<int>(type: "integer", nullable: false),
                    no_of_success_calls = table.Column<int>(type: "integer", nullable: false),
                    no_of_failed_calls = table.Column<int>(type: "integer", nullable: false),
                    no_of_disconnected_calls = table.Column<int>(type: "integer", nullable: false),
                    last_call_status = table.Column<string>(type: "text", nullable: true),
                    average_call_length_in_seconds = table.Column<float>(type: "real", nullable: false),
                    last_call_length_in_seconds = table.Column<int>(type: "integer", nullable: false),
                    no_of_average_calls_per_weeks = table.Column<float>(type: "real", nullable: false),
                    continuos_failed_calls_count = table.Column<int>(type: "integer", nullable: false),
                    insight_status = table.Column<string>(type: "text", nullable: false),
                    last_successful_call_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    last_called_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // Same id and tenant_code key shape as the other analytics tables.
                    table.PrimaryKey("pk_insights", x => new { x.id, x.tenant_code });
                });

            // The index is non-unique and leaves out tenant_code. It speeds up lookups by contact,
            // and a contact may still hold several insight rows, for example under different date
            // values.
            migrationBuilder.CreateIndex(
                name: "ix_insights_contact_id",
                table: "insights",
                column: "contact_id");

            // One row of per-user insight documents for a date. The three jsonb columns are
            // non-null with defaults of an empty object, an empty object and an empty array. An
            // insert that omits them therefore reads back as {}, {} and [] instead of failing.
            migrationBuilder.CreateTable(
                name: "daily_user_insights",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    outbound_call_insight = table.Column<string>(type: "jsonb", nullable: false, defaultValue: "{}"),
                    inbound_call_insight = table.Column<string>(type: "jsonb", nullable: false, defaultValue: "{}"),
                    user_statuses = table.Column<string>(type: "jsonb", nullable: false, defaultValue: "[]"),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // Composite key as in the other tables; a soft-deleted row keeps its key.
                    table.PrimaryKey("pk_daily_user_insights", x => new { x.id, x.tenant_code });
                });

            // tenant_code is not part of this index, so a user id has at most one row per exact
            // date value across all tenants. Because date is a timestamp, writes only fold into
            // one row per day when they carry the same time value.
            migrationBuilder.CreateIndex(
                name: "ix_daily_user_insights_user_id_date",
                table: "daily_user_insights",
                columns: new[] { "user_id", "date" },
                unique: true);

            // Holds only an integer id per tenant and no other data.
            migrationBuilder.CreateTable(
                name: "user_statuses",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false),
                    tenant_code = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // Id 1 under one tenant and id 1 under another are two distinct rows.
                    table.PrimaryKey("pk_user_statuses", x => new { x.id, x.tenant_code });
                });
        }
    }
}
