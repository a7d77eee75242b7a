/*
 * Reshapes the PostgreSQL schema behind CyvitixDbContext through Entity Framework Core migrations.
 * Up removes three columns from tenant_settings and four from clients, and drops the
 * team_voicemails and user_statuses tables. It then creates tenant_user_statuses,
 * tenant_business_hours and media_assets together with their indexes. Down runs the inverse in
 * roughly mirrored order: it re-adds the columns, recreates the two dropped tables and drops the
 * three new ones. Neither direction copies rows. Up discards the dropped columns' contents and
 * starts the new tables empty, and Down restores only structure, so re-added columns come back
 * null or zero.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260813200000_DropLegacyTenantCatalogJsonAndUnusedClientFields")]
    public class DropLegacyTenantCatalogJsonAndUnusedClientFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping a column deletes its stored values outright, and nothing in this migration
            // reads them first, so any data still held in these tenant_settings columns is gone
            // once Up has run.
            migrationBuilder.DropColumn(
                name: "user_statuses",
                table: "tenant_settings");

            migrationBuilder.DropColumn(
                name: "business_hours",
                table: "tenant_settings");

            migrationBuilder.DropColumn(
                name: "voicemails",
                table: "tenant_settings");

            // The four clients columns are removed the same way; clients keeps its other columns
            // and its rows, and nothing here moves these values anywhere else.
            migrationBuilder.DropColumn(
                name: "storage_details",
                table: "clients");

            migrationBuilder.DropColumn(
                name: "cost_markups_in_dollar",
                table: "clients");

            migrationBuilder.DropColumn(
                name: "exchange_rates",
                table: "clients");

            // Down recreates this column as a non-null double with a default, while the other six
            // dropped columns come back as nullable jsonb.
            migrationBuilder.DropColumn(
                name: "ru_percentage_allowed_for_trickle_db_operations",
                table: "clients");

            // Dropping team_voicemails also removes its indexes and its foreign key to teams, so
            // the teams table itself is left unchanged.
            migrationBuilder.DropTable(
                name: "team_voicemails");

            // The old user_statuses table is dropped before tenant_user_statuses is created, and
            // no rows pass from one to the other.
            migrationBuilder.DropTable(
                name: "user_statuses");

            // The catalogs that lived in tenant_settings json columns get tables of their own.
            migrationBuilder.CreateTable(
                name: "tenant_user_statuses",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    name = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    colour = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    archived = table.Column<bool>(type: "boolean", nullable: false),
                    is_selectable = table.Column<bool>(type: "boolean", nullable: false),
                    is_system = table.Column<bool>(type: "boolean", nullable: false),
                    is_available = table.Column<bool>(type: "boolean", nullable: false),
                    is_away_from_desk = table.Column<bool>(type: "boolean", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    status_key = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false)
                },
                constraints: table =>
                {
                    // The uuid key has no database default declared here, so every insert has to
                    // supply the id itself.
                    table.PrimaryKey("pk_tenant_user_statuses", x => x.id);
                });

            // This index is non-unique, so one tenant may hold several statuses with the same
            // name; it speeds lookups by tenant and name but does not restrict them.
            migrationBuilder.CreateIndex(
                name: "ix_tenant_user_statuses_tenant_code_name",
                table: "tenant_user_statuses",
                columns: new[] { "tenant_code", "name" });

            // Enforces one status_key per tenant: a second row with tenant_code 'T1' and
            // status_key 'away' is rejected, even if the first row is soft-deleted, because the
            // index has no filter. PostgreSQL treats nulls as distinct by default, so rows whose
            // tenant_code is null never conflict here.
            migrationBuilder.CreateIndex(
                name: "ix_tenant_user_statuses_tenant_code_status_key",
                table: "tenant_user_statuses",
                columns: new[] { "tenant_code", "status_key" },
                unique: true);

            // Day and times are plain strings of at most 32 and 16 characters. The database checks
            // neither their format nor that start_time comes before end_time, so callers must keep
            // them consistent.
            migrationBuilder.CreateTable(
                name: "tenant_business_hours",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    day_of_the_week = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    start_time = table.Column<string>(type: "character varying(16)", maxLength: 16, nullable: false),
                    end_time = table.Column<string>(type: "character varying(16)", maxLength: 16, nullable: false),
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
                    table.PrimaryKey("pk_tenant_business_hours", x => x.id);
                });

            // Allows at most one row per tenant and day value, so inserting a second 'Monday' row
            // for the same tenant fails. Soft-deleted rows still hold their slot, so bringing a
            // day back means updating the old row rather than inserting a new one.
            migrationBuilder.CreateIndex(
                name: "ix_tenant_business_hours_tenant_code_day_of_the_week",
                table: "tenant_business_hours",
                columns: new[] { "tenant_code", "day_of_the_week" },
                unique: true);

            // owner_type, purpose and playback_mode are short varchar columns of 6, 12 and 8
            // characters. PostgreSQL raises an error rather than truncating when an insert exceeds
            // those lengths, so the values written to them must fit.
            migrationBuilder.CreateTable(
                name: "media_assets",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    owner_type = table.Column<string>(type: "character varying(6)", maxLength: 6, nullable: false),
                    owner_id = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    purpose = table.Column<string>(type: "character varying(12)", maxLength: 12, nullable: false),
                    playback_mode = table.Column<string>(type: "character varying(8)", maxLength: 8, nullable: false),
                    audio_url = table.Column<string>(type: "character varying(2048)", maxLength: 2048, nullable: true),
                    message = table.Column<string>(type: "character varying(4000)", maxLength: 4000, nullable: true),
                    voice = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    accent = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    duration_in_seconds = table.Column<int>(type: "integer", nullable: false),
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
                    table.PrimaryKey("pk_media_assets", x => x.id);
                });

            // Covers every row, including inactive and deleted ones, for finding all assets an
            // owner has for a purpose within a tenant.
            migrationBuilder.CreateIndex(
                name: "ix_media_assets_tenant_code_owner_type_owner_id_purpose",
                table: "media_assets",
                columns: new[] { "tenant_code", "owner_type", "owner_id", "purpose" });

            // A partial index stores only rows with is_active true and is_deleted false, so an
            // active but soft-deleted asset is absent from it. The planner uses it only for
            // queries whose WHERE clause implies that same filter.
            migrationBuilder.CreateIndex(
                name: "ix_media_assets_tenant_code_owner_type_owner_id_purpose_is_act",
                table: "media_assets",
                columns: new[] { "tenant_code", "owner_type", "owner_id", "purpose", "is_active" },
                filter: "is_active = true AND is_deleted = false");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Re-added as nullable jsonb, so every existing tenant_settings row gets null here,
            // and the values Up dropped are not brought back.
            migrationBuilder.AddColumn<string>(
                name: "user_statuses",
                table: "tenant_settings",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "business_hours",
                table: "tenant_settings",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "voicemails",
                table: "tenant_settings",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "storage_details",
                table: "clients",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "cost_markups_in_dollar",
                table: "clients",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "exchange_rates",
                table: "clients",
                type: "jsonb",
                nullable: true);

            // Adding a NOT NULL column to a table that may already have rows needs a default, or
            // PostgreSQL rejects the ALTER. With 0.0, every existing clients row starts at zero.
            migrationBuilder.AddColumn<double>(
                name: "ru_percentage_allowed_for_trickle_db_operations",
                table: "clients",
                type: "double precision",
                nullable: false,
                defaultValue: 0.0);

            // Rebuilt with text keys and its own audit columns such as created_at and uploaded_by,
            // a different shape from the tables Up creates. It comes back empty.
            migrationBuilder.CreateTable(
                name: "team_voicemails",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    file_name = table.Column<string>(type: "text", nullable: true),
                    file_url = table.Column<string>(type: "text", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    updated_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    team_id = table.Column<string>(type: "text", nullable: false),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    uploaded_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    uploaded_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    uploaded_for = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_team_voicemails", x => x.id);
                    // NoAction makes PostgreSQL reject deleting a team that still has voicemail
                    // rows. The teams table must exist before this runs, with an id column whose
                    // type matches this text column.
                    table.ForeignKey(
                        name: "fk_team_voicemails_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id",
                        onDelete: ReferentialAction.NoAction);
                });

            // The index leads with id, which is already the primary key, so it cannot narrow a
            // search by team_id alone; the next index serves that.
            migrationBuilder.CreateIndex(
                name: "ix_team_voicemails_id_tenant_code_team_id",
                table: "team_voicemails",
                columns: new[] { "id", "tenant_code", "team_id" });

            // PostgreSQL does not index foreign-key columns on its own. This index lets lookups by
            // team_id, and the reference check made when a teams row is deleted, avoid scanning
            // the whole table.
            migrationBuilder.CreateIndex(
                name: "ix_team_voicemails_team_id",
                table: "team_voicemails",
                column: "team_id");

            // Empty as well, keyed as analytical-models made it.
            migrationBuilder.CreateTable(
                name: "user_statuses",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false),
                    tenant_code = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // With a composite key on id and tenant_code, the same integer id may repeat
                    // across tenants; both columns are non-null, as key columns must be.
                    table.PrimaryKey("pk_user_statuses", x => new { x.id, x.tenant_code });
                });

            // The three tables from Up are dropped last. None of them has a foreign key defined in
            // this migration, so their position relative to the other steps does not matter.
            migrationBuilder.DropTable(
                name: "tenant_user_statuses");

            migrationBuilder.DropTable(
                name: "tenant_business_hours");

            migrationBuilder.DropTable(
                name: "media_assets");
        }
    }
}
