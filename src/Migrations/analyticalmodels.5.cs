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
            migrationBuilder.CreateTable(
                name: "trending_bookmarks",
                columns: table => new
                {
                    id = table.Column<string>(type: "uuid", nullable: false),
                    tenant_code = table.Column<ulong>(type: "bigint", nullable: false),
                    bookmark_id = table.Column<string>(type: "uuid", nullable: false)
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
        }
    }
}
