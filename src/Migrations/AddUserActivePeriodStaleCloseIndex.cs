using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;
/// <summary>
/// Partial index over open, non-deleted user active periods, keyed by the
/// last activity time or, when absent, the session start.
/// </summary>
[DbContext(typeof(CyvitixDbContext))]
[Migration("20260728120000_AddUserActivePeriodStaleCloseIndex")]
public partial class AddUserActivePeriodStaleCloseIndex : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Queries only use this expression index when they filter on exactly
        // COALESCE(last_activity_at, session_start) and a predicate implying is_active = true AND
        // is_deleted = false. IF NOT EXISTS lets a rerun succeed when the index already exists.
        migrationBuilder.Sql(@"CREATE INDEX IF NOT EXISTS ix_user_active_periods_stale_close
ON user_active_periods (COALESCE(last_activity_at, session_start))
WHERE is_active = true AND is_deleted = false;");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // IF EXISTS lets rollback succeed even when the index was never created.
        migrationBuilder.Sql("DROP INDEX IF EXISTS ix_user_active_periods_stale_close;");
    }
}
