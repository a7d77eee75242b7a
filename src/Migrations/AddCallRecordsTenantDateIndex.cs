using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <summary>
    /// Ships <c>ix_call_records_tenant_code_created_date</c>, a composite index on
    /// <c>call_records (tenant_code, created_date)</c> for tenant-scoped date-range queries.
    ///
    /// <para>Reverse SQL uses <c>CONCURRENTLY</c> for parity with the forward path, so the
    /// table is not held under a long lock while the index is built or dropped. Both statements
    /// run outside a transaction, as <c>CONCURRENTLY</c> requires.</para>
    /// </summary>
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20261127100050_AddCallRecordsTenantDateIndex")]
    public partial class AddCallRecordsTenantDateIndex : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // PostgreSQL rejects CREATE INDEX CONCURRENTLY inside a transaction block, so
            // suppressTransaction must stay true. IF NOT EXISTS makes a rerun against an already
            // indexed table a no-op rather than an error.
            migrationBuilder.Sql(
                "CREATE INDEX CONCURRENTLY IF NOT EXISTS ix_call_records_tenant_code_created_date ON call_records (tenant_code, created_date);",
                suppressTransaction: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // DROP INDEX CONCURRENTLY also cannot run in a transaction. IF EXISTS lets rollback
            // succeed when the index was never created.
            migrationBuilder.Sql(
                "DROP INDEX CONCURRENTLY IF EXISTS ix_call_records_tenant_code_created_date;",
                suppressTransaction: true);
        }
    }
}
