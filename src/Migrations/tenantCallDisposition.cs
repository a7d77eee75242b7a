/*
 * Creates the PostgreSQL table tenant_call_dispositions, which holds per-tenant disposition data
 * as jsonb with audit and soft-delete columns, plus a composite index on id and tenant_code. Down
 * undoes this by dropping the table.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <summary>
    /// The migration id in the attribute below sets where this step falls in the ordered history EF
    /// Core applies against CyvitixDbContext.
    /// </summary>
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230807081014_tenantCallDisposition")]
    public partial class tenantCallDisposition : Migration
    {
        /// <summary>
        /// EF Core runs this when migrating forward past this migration id. The table must exist
        /// before the index that references it is created.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Apart from the text key id, is_deleted is the only column that rejects null. No
            // default is given, so every insert must supply it.
            migrationBuilder.CreateTable(
                name: "tenant_call_dispositions",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    dispositions = table.Column<string>(type: "jsonb", nullable: true),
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
                    // The primary key on id makes id unique per row, whatever its tenant_code.
                    table.PrimaryKey("pk_tenant_call_dispositions", x => x.id);
                });

            // Because id comes first, this index serves lookups by id alone or by id together with
            // tenant_code.
            migrationBuilder.CreateIndex(
                name: "ix_tenant_call_dispositions_id_tenant_code",
                table: "tenant_call_dispositions",
                columns: new[] { "id", "tenant_code" });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // One drop is enough, because PostgreSQL removes the table's index and key constraint
            // along with it.
            migrationBuilder.DropTable(
                name: "tenant_call_dispositions");
        }
    }
}
