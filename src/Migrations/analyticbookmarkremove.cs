/*
 * Entity Framework Core migration that repoints trending_bookmarks from the bookmarks table to
 * bookmark_templates. Up removes the composite foreign key on (bookmark_id, tenant_code), drops
 * bookmarks with all its rows, then links bookmark_id alone to bookmark_templates.id. Down runs
 * the same steps in reverse order, so each constraint is removed before its target table changes
 * and only added once its principal table exists.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20231124125205_analytic-bookmark-remove")]
    public partial class analyticbookmarkremove : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // This goes first because PostgreSQL will not drop a table while another table's
            // constraint still references it.
            migrationBuilder.DropForeignKey(
                name: "fk_trending_bookmarks_bookmarks_bookmark_id1_bookmark_tenant_c",
                table: "trending_bookmarks");

            // All rows in bookmarks are deleted with the table.
            migrationBuilder.DropTable(
                name: "bookmarks");

            // This is added after the old link is gone. Every existing
            // trending_bookmarks.bookmark_id must match a bookmark_templates.id, or adding the
            // constraint fails. A template that trending rows still point at can't be deleted.
            migrationBuilder.AddForeignKey(
                name: "fk_trending_bookmarks_bookmark_templates_bookmark_id",
                table: "trending_bookmarks",
                column: "bookmark_id",
                principalTable: "bookmark_templates",
                principalColumn: "id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This comes first so the rebuilt bookmarks table and its constraint can be added
            // without trending rows having to match templates.
            migrationBuilder.DropForeignKey(
                name: "fk_trending_bookmarks_bookmark_templates_bookmark_id",
                table: "trending_bookmarks");

            // The table comes back as analytical-models made it, empty. Rows removed by Up are not
            // restored.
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
                    // The key is the pair, so one id may appear once for each tenant_code.
                    table.PrimaryKey("pk_bookmarks", x => new { x.id, x.tenant_code });
                });

            // The recreated table is empty, so this succeeds only if every trending_bookmarks row
            // has a null bookmark_id or a null tenant_code. A row such as ("b1", "t1") has no
            // match and fails the check. Once added, deleting a bookmark also deletes the trending
            // rows that reference it.
            migrationBuilder.AddForeignKey(
                name: "fk_trending_bookmarks_bookmarks_bookmark_id1_bookmark_tenant_c",
                table: "trending_bookmarks",
                columns: new[] { "bookmark_id", "tenant_code" },
                principalTable: "bookmarks",
                principalColumns: new[] { "id", "tenant_code" },
                onDelete: ReferentialAction.Cascade);
        }
    }
}
