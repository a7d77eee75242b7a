/*
 * Entity Framework Core migration that adds a required tenant identifier column to the pbx_objects
 * table and indexes it together with the type column. Down reverses Up by removing the index first
 * and then the column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260717120059_pbx_tenant_id")]
    public partial class pbx_tenant_id : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL, so PostgreSQL fills existing rows with the empty-string
            // default.
            migrationBuilder.AddColumn<string>(
                name: "pbx_tenant_id",
                table: "pbx_objects",
                type: "character varying(64)",
                maxLength: 64,
                nullable: false,
                defaultValue: "");

            // Tenant comes first in the key, so queries filtering by tenant alone, or by tenant
            // and type, can use this index.
            migrationBuilder.CreateIndex(
                name: "ix_pbx_objects_pbx_tenant_id_type",
                table: "pbx_objects",
                columns: new[] { "pbx_tenant_id", "type" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The index is dropped before the column it covers.
            migrationBuilder.DropIndex(
                name: "ix_pbx_objects_pbx_tenant_id_type",
                table: "pbx_objects");

            migrationBuilder.DropColumn(
                name: "pbx_tenant_id",
                table: "pbx_objects");
        }
    }
}
