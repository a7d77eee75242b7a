using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260716120000_entity_pbx_objetcs")]
    public partial class entity_pbx_objetcs : Migration
    {
        /// <summary>
        /// Creates pbx_objects; the team's ring group column comes with pbx_objects_mapping.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "pbx_objects",
                columns: table => new
                {
                    pbx_id = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: false),
                    type = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                    key = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    parent_id = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    uam_ref_type = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: true),
                    uam_ref_id = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    payload = table.Column<string>(type: "jsonb", nullable: true),
                    synced_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    sync_error = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_pbx_objects", x => x.pbx_id);
                    table.ForeignKey(
                        name: "fk_pbx_objects_pbx_objects_parent_id",
                        column: x => x.parent_id,
                        principalTable: "pbx_objects",
                        principalColumn: "pbx_id",
                        onDelete: ReferentialAction.SetNull);
                });

            migrationBuilder.CreateIndex(
                name: "ix_pbx_objects_parent_id",
                table: "pbx_objects",
                column: "parent_id");

            migrationBuilder.CreateIndex(
                name: "ix_pbx_objects_tenant_code_type",
                table: "pbx_objects",
                columns: new[] { "tenant_code", "type" });

            migrationBuilder.CreateIndex(
                name: "ix_pbx_objects_uam_ref_type_uam_ref_id",
                table: "pbx_objects",
                columns: new[] { "uam_ref_type", "uam_ref_id" });
        }

    }
}
