/*
 * Up adds a short_code column to pbx_objects and then indexes it together with tenant and type,
 * and Down undoes both steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <summary>
/// Adds nullable short codes to PBX objects and indexes them by tenant and type.
/// </summary>
[DbContext(typeof(CyvitixDbContext))]
[Migration("20261120093329_pbx_object_shortCode")]
public partial class pbx_object_shortCode : Migration {
    protected override void Up(MigrationBuilder migrationBuilder) {
        // The column is nullable, so rows that already exist need no default and keep NULL here.
        migrationBuilder.AddColumn<string>(
            name: "short_code",
            table: "pbx_objects",
            type: "character varying(32)",
            maxLength: 32,
            nullable: true);

        // The index is not declared unique, so rows with the same tenant, type and code are still
        // accepted.
        migrationBuilder.CreateIndex(
            name: "ix_pbx_objects_pbx_tenant_id_type_short_code",
            table: "pbx_objects",
            columns: new[] { "pbx_tenant_id", "type", "short_code" });
    }

    protected override void Down(MigrationBuilder migrationBuilder) {
        // The index is removed before the column it covers, mirroring Up in reverse.
        migrationBuilder.DropIndex(
            name: "ix_pbx_objects_pbx_tenant_id_type_short_code",
            table: "pbx_objects");

        migrationBuilder.DropColumn(
            name: "short_code",
            table: "pbx_objects");
    }
}
