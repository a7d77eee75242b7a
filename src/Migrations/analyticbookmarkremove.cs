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
            // This constraint references the bookmarks table, so it must be dropped first;
            // PostgreSQL will not drop a table that another table's foreign key still depends on.
            migrationBuilder.DropForeignKey(
                name: "fk_trending_bookmarks_bookmarks_bookmark_id1_bookmark_tenant_c",
                table: "trending_bookmarks");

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
            // The template link is removed first, so trending_bookmarks can point back at
            // bookmarks once that table is recreated.
            migrationBuilder.DropForeignKey(
                name: "fk_trending_bookmarks_bookmark_templates_bookmark_id",
                table: "trending_bookmarks");

            // The table comes back empty. Rows removed by Up are not restored.
            migrationBuilder.CreateTable(
                name: "bookmarks",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    bookmark_port_1_primitive_type_id = table.Column<string>(type: "text", nullable: false),
                    flow_id = table.Column<string>(type: "text", nullable: false),
                    rebuild_parameters_id = table.Column<string>(type: "text", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    timestamp = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    last_used_timestamp = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    hash = table.Column<string>(type: "text", nullable: false),
                    enable_pipe_filter = table.Column<bool>(type: "boolean", nullable: false),
                    enable_python_filter = table.Column<bool>(type: "boolean", nullable: false),
                    is_template = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_timestamp = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    parent_bookmark_tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    parent_bookmark_timestamp = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    image = table.Column<string>(type: "text", nullable: false),
                    path = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // Ids are unique per tenant, not across all tenants.
                    table.PrimaryKey("pk_bookmarks", x => new { x.id, x.tenant_code });
                    table.ForeignKey(
                        name: "fk_bookmarks_primitive_type_bookmark_port1_primitive_type_id",
                        column: x => x.bookmark_port_1_primitive_type_id,
                        principalTable: "primitive_type",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // The bookmarks table and trending_bookmarks reference each other in both
                    // directions, each with cascade delete. This link needs a unique key on
                    // trending_bookmarks.bookmark_id.
                    table.ForeignKey(
                        name: "fk_bookmarks_trending_bookmarks_trending_bookmark_id",
                        column: x => x.id,
                        principalTable: "trending_bookmarks",
                        principalColumn: "bookmark_id",
                        onDelete: ReferentialAction.Cascade);
                    // This needs a unique key on trending_bookmarks (bookmark_id, tenant_code).
                    table.ForeignKey(
                        name: "fk_bookmarks_trending_bookmarks_trending_bookmark_id1",
                        columns: x => new { x.id, x.tenant_code },
                        principalTable: "trending_bookmarks",
                        principalColumns: new[] { "bookmark_id", "tenant_code" },
                        onDelete: ReferentialAction.Cascade);
                });

            // This runs after CreateTable because it needs the table to exist. The new bookmarks
            // table is empty, so the constraint can only be added if no trending_bookmarks row has
            // both columns set; rows with a null in either column are not checked.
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
