/*
 * Moves tenant user statuses from a text key to the status row's id and adds a sort order. Up adds
 * sort_order, rewrites each user's JSON status to hold the matching status row's id, and only then
 * drops the status_key index and column, because the rewrite joins on status_key. Down re-adds
 * status_key filled from id, restores its unique index and drops sort_order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

[DbContext(typeof(CyvitixDbContext))]
[Migration("20261106120000_UpdateTenantUserStatus")]
public partial class UpdateTenantUserStatus : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Existing rows receive 0 through this default; the following AlterColumn drops the
        // default again, so later inserts must supply sort_order themselves.
        migrationBuilder.AddColumn<int>(
            name: "sort_order",
            table: "tenant_user_statuses",
            type: "integer",
            nullable: false,
            defaultValue: 0);

        migrationBuilder.AlterColumn<int>(
            name: "sort_order",
            table: "tenant_user_statuses",
            type: "integer",
            nullable: false,
            oldClrType: typeof(int),
            oldType: "integer",
            oldDefaultValue: 0);

        // A user is matched to a status row by tenant and old key, read from 'Id' or else 'id'.
        // The lowercase key is removed and 'Id' is set to the row's id as text, so {"id":"active"}
        // becomes {"Id": that row's id}. Users with no match are left unchanged.
        migrationBuilder.Sql("""
            UPDATE users AS u
            SET user_status = jsonb_set(
                CASE
                    WHEN u.user_status ? 'id' THEN u.user_status - 'id'
                    ELSE u.user_status
                END,
                '{Id}',
                to_jsonb(s.id::text),
                true)
            FROM tenant_user_statuses AS s
            WHERE u.user_status IS NOT NULL
              AND u.tenant_code = s.tenant_code
              AND COALESCE(u.user_status->>'Id', u.user_status->>'id') = s.status_key;
            """);

        migrationBuilder.DropIndex(
            name: "ix_tenant_user_statuses_tenant_code_status_key",
            table: "tenant_user_statuses");

        migrationBuilder.DropColumn(
            name: "status_key",
            table: "tenant_user_statuses");
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.AddColumn<string>(
            name: "status_key",
            table: "tenant_user_statuses",
            type: "character varying(128)",
            maxLength: 128,
            nullable: true);

        // The backfill must run before the column becomes non-null, since that change fails while
        // any status_key is NULL.
        migrationBuilder.Sql("""
            UPDATE tenant_user_statuses
            SET status_key = id::text
            WHERE status_key IS NULL;
            """);

        migrationBuilder.AlterColumn<string>(
            name: "status_key",
            table: "tenant_user_statuses",
            type: "character varying(128)",
            maxLength: 128,
            nullable: false,
            oldClrType: typeof(string),
            oldType: "character varying(128)",
            oldMaxLength: 128,
            oldNullable: true);

        migrationBuilder.CreateIndex(
            name: "ix_tenant_user_statuses_tenant_code_status_key",
            table: "tenant_user_statuses",
            columns: new[] { "tenant_code", "status_key" },
            unique: true);

        migrationBuilder.DropColumn(
            name: "sort_order",
            table: "tenant_user_statuses");
    }
}
