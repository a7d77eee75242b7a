/*
 * Adds a nullable jsonb column, additional_setting, to bookmark_templates and creates a new
 * bookmark table keyed by id together with tenant_code. Down reverses both changes. The two
 * attributes bind the migration to CyvitixDbContext and give the identifier that orders it among
 * the other migrations.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20250320115316_SmartBookmark")]
    public partial class SmartBookmark : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable with no default, so rows already in bookmark_templates stay valid and
            // simply read as null until a setting is written. The jsonb type lets PostgreSQL store
            // and query the value as structured JSON rather than plain text.
            migrationBuilder.AddColumn<string>(
                name: "additional_setting",
                table: "bookmark_templates",
                type: "jsonb",
                nullable: true);

            // The analytical bookmark, in a table of its own since the trending bookmarks point at
            // bookmark templates.
            migrationBuilder.CreateTable(
                name: "bookmark",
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
                    // A composite key: the same id may repeat under different tenant codes, but
                    // each id and tenant_code pair must be unique. For example, ("a1", "T1") and
                    // ("a1", "T2") can both exist.
                    table.PrimaryKey("pk_bookmark", x => new { x.id, x.tenant_code });
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored settings, so re-running Up afterwards brings
            // the column back empty.
            migrationBuilder.DropColumn(
                name: "additional_setting",
                table: "bookmark_templates");

            // This removes every bookmark row along with the table. No key ties it to
            // bookmark_templates, so the order of the two drops does not matter.
            migrationBuilder.DropTable(
                name: "bookmark");
        }
    }
}
