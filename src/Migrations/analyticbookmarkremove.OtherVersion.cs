/*
 * An Entity Framework Core migration for the bookmarks table. Up first runs one raw SQL batch that
 * ORs mask values into each row's client_masks and deletes the rows whose client_id is -1. It then
 * narrows the primary key from (id, tenant_code, idx) to (id, tenant_code) and drops the separate
 * index on id. Down restores the old key and index but runs no SQL, so the deleted rows and the
 * earlier mask values stay gone.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext( typeof( CyvitixDbContext ) )]
    [Migration( "20231124125205_analytic-bookmark-remove" )]
    public partial class analyticbookmarkremove : Migration
    {
        /// <inheritdoc />
        protected override void Up ( MigrationBuilder migrationBuilder )
        {
            // Data migration: Merge analytic bookmarks into matching employee bookmarks.
            // For (client_id, tenant_code) groups:
            //   - Analytic bookmarks contribute masks.
            //   - Employee bookmarks carry the actual data and must all be kept.
            //   - Employee bookmarks also contribute masks.
            // Merged mask = global_analytic_mask | max(employee_masks) | analytic_mask.
            // This only adds masks to employee bookmarks and never removes any mask.
            // Analytic bookmarks are deleted after merging.
            migrationBuilder.Sql( @"
                UPDATE bookmarks e
                SET client_masks = (
                    (SELECT COALESCE(MAX(client_masks), 0) FROM bookmarks WHERE client_id = -1 AND tenant_code = e.tenant_code)
                    | (
                        SELECT
                            ( BIT_OR(sub.emasksq) | sub.analytig | sub.analymask )
                        FROM
                        ( select (ARRAY_AGG(r1.client_masks)) as emasksq, e_.id as clientid, e_.tenant_code as tencode, a_.client_masks as analymask, w_.client_masks  as analytig
                            from bookmarks r1 join bookmarks e_ on r1.client_id = e_.id 
                            join bookmarks a_ ON r1.client_id = e_.id and r1.tenant_code = a_.tenant_code 
                            join bookmarks w_ on r1.tenant_code = w_.tenant_code  
                            WHERE r1.client_id = e_.id and r1.tenant_code = e_.tenant_code
                            GROUP BY e_.id, tencode, a_.client_masks, w_.client_masks) sub
                            where sub.clientid = e.id and sub.tencode = e.tenant_code
                        GROUP BY sub.emasksq, sub.analymask, sub.analytig, sub.clientid, sub.tencode
                )
                ) | ( SELECT COALESCE(MAX(client_masks), 0) FROM bookmarks WHERE client_id = e.id AND tenant_code = e.tenant_code ) 
                FROM bookmarks e_group
                JOIN bookmarks r ON r.client_id = e_group.id AND r.tenant_code = e_group.tenant_code
                JOIN bookmarks a ON a.client_id = e_group.id AND a.tenant_code = e_group.tenant_code
                WHERE 
                    e.id = e_group.id AND e.tenant_code = e_group.tenant_code;

                DELETE FROM bookmarks WHERE client_id = -1;" );

            // The old key must be dropped before the new one is added, because both use the name
            // pk_bookmarks.
            migrationBuilder.DropPrimaryKey( name: "pk_bookmarks", table: "bookmarks" );

            // The new key begins with id, so its index can serve lookups on id in place of this
            // one.
            migrationBuilder.DropIndex(
                name: "ix_bookmarks_id",
                table: "bookmarks" );

            // This fails if any two remaining rows share the same id and tenant_code, so the SQL
            // above must leave at most one row per pair.
            migrationBuilder.AddPrimaryKey(
                name: "pk_bookmarks",
                table: "bookmarks",
                columns: new[] { "id", "tenant_code" } );
        }

        /// <inheritdoc />
        protected override void Down ( MigrationBuilder migrationBuilder )
        {
            // This is dropped first so the wider key can reuse the name pk_bookmarks.
            migrationBuilder.DropPrimaryKey(
                name: "pk_bookmarks",
                table: "bookmarks" );

            migrationBuilder.CreateIndex(
                name: "ix_bookmarks_id",
                table: "bookmarks",
                column: "id" );

            // Widening the key to include idx cannot fail on duplicates, because pairs that were
            // unique under (id, tenant_code) stay unique with idx added.
            migrationBuilder.AddPrimaryKey(
                name: "pk_bookmarks",
                table: "bookmarks",
                columns: new[] { "id", "tenant_code", "idx" } );
        }
    }
}
