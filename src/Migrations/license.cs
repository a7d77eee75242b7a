/*
 * Defines an Entity Framework Core migration, tied to CyvitixDbContext by its attributes, that
 * creates the license table with a primary key on id and a composite index on id and tenant_code.
 * Up runs when the migration is applied and Down when it is rolled back, so Down must undo
 * everything Up creates. The table carries audit columns and a non-nullable is_deleted flag beside
 * an optional deleted_date_time.
 */
namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    using System;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230726053821_license")]
    public partial class license : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only id is required text, and every varchar column but license_type (13) is capped
            // at 55 characters. The jsonb columns make PostgreSQL parse the value on write, so
            // text that isn't valid JSON is rejected.
            migrationBuilder.CreateTable(
                name: "license",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    license_type = table.Column<string>(type: "character varying(13)", maxLength: 13, nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    is_metered = table.Column<bool>(type: "boolean", nullable: false),
                    product_plans = table.Column<string>(type: "jsonb", nullable: true),
                    features = table.Column<string>(type: "jsonb", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table => table.PrimaryKey("pk_license", x => x.id));

            // The index is not unique, since no unique option is given, and because the
            // primary-key column id leads it, each id and tenant_code pair is already distinct.
            // With id first, a lookup on tenant_code alone cannot seek through this B-tree index.
            migrationBuilder.CreateIndex(
                name: "ix_license_id_tenant_code",
                table: "license",
                columns: new[] { "id", "tenant_code" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also removes its primary key and index, so no separate DropIndex
            // is needed, and every stored license row is lost.
            migrationBuilder.DropTable(name: "license");
        }
    }
}
