using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230727064739_callList")]
    public partial class callList : Migration
    {
        /// <summary>
        /// Creates call_list; its creator columns come with callList_CreatorId and
        /// callList_creatorName.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "call_list",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    remote_id = table.Column<string>(type: "text", nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    is_active = table.Column<bool>(type: "boolean", nullable: true),
                    contact_ids = table.Column<string>(type: "jsonb", nullable: true, defaultValue: "[]"),
                    user_ids = table.Column<string>(type: "jsonb", nullable: true, defaultValue: "[]"),
                    filters = table.Column<string>(type: "jsonb", nullable: true, defaultValue: "[]"),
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
                    table.PrimaryKey("pk_call_list", x => x.id);
                });

            migrationBuilder.CreateIndex(
                name: "ix_call_list_id_tenant_code",
                table: "call_list",
                columns: new[] { "id", "tenant_code" });
        }

    }
}
