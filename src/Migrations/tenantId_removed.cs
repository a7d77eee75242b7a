/*
 * Removes the tenant_id column and its index from bookmark_rules, and Down puts both back in
 * reverse order.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20251211055302_tenantId_removed")]
    public partial class tenantId_removed : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The index is dropped before the column it covers.
            migrationBuilder.DropIndex(
                name: "ix_bookmark_rules_tenant_id",
                table: "bookmark_rules");

            // This discards every stored tenant value, which Down cannot bring back.
            migrationBuilder.DropColumn(
                name: "tenant_id",
                table: "bookmark_rules");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so every existing row takes the supplied default value.
            migrationBuilder.AddColumn<Guid>(
                name: "tenant_id",
                table: "bookmark_rules",
                type: "uuid",
                nullable: false,
                defaultValue: new Guid("00000000-0000-0000-0000-000000000000"));

            // The index can only be built once the column exists again.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rules_tenant_id",
                table: "bookmark_rules",
                column: "tenant_id");
        }
    }
}
