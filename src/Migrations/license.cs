namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    using System;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230726053821_license")]
    public class license : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only id and _aggregate_version are required text, and every varchar column is capped
            // at 55 characters. The jsonb columns make PostgreSQL parse the value on write, so
            // text that isn't valid JSON is rejected.
            migrationBuilder.CreateTable(
                name: "license",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    status = table.Column<string>(type: "text", nullable: true),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
                    raw_license_data = table.Column<string>(type: "jsonb", nullable: true),
                    _eventold = table.Column<string>(type: "jsonb", nullable: true),
                    _aggregate_version = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    _created_on_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    _created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    _updated_on_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    _updated_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    _is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    _deleted = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table => table.PrimaryKey("pk_license", x => x.id));

            // This index is not unique and leads with id. Since pk_license already makes id
            // unique, each id occurs in at most one row whatever its tenant_code.
            migrationBuilder.CreateIndex(
                name: "ix_license_id_tenant_code",
                table: "license",
                columns: new[] { "id", "tenant_code" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also drops its primary key and index, and deletes every licence
            // row.
            migrationBuilder.DropTable(name: "license");
        }
    }
}
