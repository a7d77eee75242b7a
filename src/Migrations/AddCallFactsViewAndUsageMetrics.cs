/*
 * Adds five zero-defaulted counter columns to daily_tenant_usages and creates the v_call_facts
 * view, which merges call_logs and call_records rows into one column shape. Up adds the columns
 * and then runs the view SQL; Down drops the view and then the columns, undoing each step of Up.
 * In both branches of the view, soft-deleted rows and rows without a start time are left out, and
 * blank phone values become NULL. Only call_logs rows carry a call_uuid and a ring duration;
 * legacy rows yield NULL in both.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20261127095259_AddCallFactsViewAndUsageMetrics")]
    public partial class AddCallFactsViewAndUsageMetrics : Migration
    {
        /// <summary>
        /// One canonical, cross-table call layer: normalizes the legacy <c>call_records</c> and the resilient <c>call_logs</c>
        /// into a single row shape (enum values stored as legacy SDK names, phones btrim-cleaned).
        /// </summary>
        private const string CallFactsViewSql = @"
CREATE OR REPLACE VIEW v_call_facts AS
SELECT
    'call_logs'::text AS source,
    cl.id::text AS call_id,
    cl.tenant_code,
    cl.user_id,
    cl.team_id,
    cl.started_at_utc AS started_at,
    cl.call_direction AS direction,
    cl.call_medium AS medium,
    NULLIF(btrim(cl.agent_phone), '') AS called_via,
    NULLIF(btrim(cl.customer_phone), '') AS customer_phone,
    cl.status,
    cl.call_outcome,
    cl.call_duration_seconds AS duration_seconds,
    cl.ring_duration_seconds,
    (cl.answered_at_utc IS NOT NULL AND cl.ended_at_utc IS NOT NULL) AS is_answered,
    (
        lower(btrim(coalesce(cl.status, ''))) = 'voicemail'
        OR coalesce(cl.call_outcome, '') ILIKE '%voicemail%'
        OR EXISTS (
            SELECT 1
            FROM call_activity_messages cam
            WHERE cam.call_id = cl.id
              AND cam.tenant_code = cl.tenant_code
              AND cam.is_deleted = false
              AND cam.event_type = 'Voicemail')
    ) AS is_voicemail,
    -- Typed key for joining call-scoped tables (insights, recordings); legacy rows have none.
    cl.id AS call_uuid
FROM call_logs cl
WHERE cl.is_deleted = false
  AND cl.started_at_utc IS NOT NULL

UNION ALL

SELECT
    'call_records'::text AS source,
    cr.id AS call_id,
    cr.tenant_code,
    cr.user_id,
    cr.team_id,
    cr.created_date AS started_at,
    CASE WHEN lower(btrim(coalesce(cr.call_direction, ''))) = 'incomingcall' THEN 'IncomingCall' ELSE 'OutgoingCall' END AS direction,
    CASE lower(btrim(coalesce(cr.call_medium, '')))
            WHEN 'web' THEN 'Web'
            WHEN 'sim' THEN 'Sim'
            WHEN 'phone' THEN 'Phone'
            WHEN 'salesforce' THEN 'SalesForce'
            WHEN 'zoom' THEN 'Zoom'
            WHEN 'teams' THEN 'Teams'
            WHEN 'whatsapp' THEN 'Whatsapp'
            WHEN 'meet' THEN 'Meet'
            WHEN 'miberex' THEN 'MibeRex'
            WHEN 'miberexsf' THEN 'MiberexSF'
            WHEN 'rocketcell' THEN 'RocketCell'
            WHEN 'companionapp' THEN 'CompanionApp'
            WHEN 'rocketscribe' THEN 'RocketScribe'
            WHEN 'rocketvideo' THEN 'RocketVideo'
            WHEN 'rocketvoip' THEN 'RocketVoip'
            WHEN 'threecx' THEN 'ThreeCX'
            WHEN 'five9' THEN 'Five9'
            WHEN 'rpagent' THEN 'RPAgent'
            ELSE 'Web'
    END AS medium,
    NULLIF(btrim(cr.called_via), '') AS called_via,
    NULLIF(btrim(cr.customer_phone), '') AS customer_phone,
    cr.status,
    cr.call_outcome,
    cr.call_duration AS duration_seconds,
    NULL::integer AS ring_duration_seconds,
    -- Legacy records carry no answered timestamp: a finished status, or talk time with no status, counts as answered.
    (
        lower(btrim(coalesce(cr.status, ''))) IN ('completed', 'successful')
        OR (btrim(coalesce(cr.status, '')) = '' AND cr.call_duration > 0)
    ) AS is_answered,
    (
        lower(btrim(coalesce(cr.status, ''))) = 'voicemail'
        OR coalesce(cr.call_outcome, '') ILIKE '%voicemail%'
    ) AS is_voicemail,
    NULL::uuid AS call_uuid
FROM call_records cr
WHERE cr.is_deleted = false
  AND cr.created_date IS NOT NULL;";

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each added column is NOT NULL with a default of 0, so rows already in
            // daily_tenant_usages get 0 rather than making the ALTER fail; the same holds for the
            // four columns below.
            migrationBuilder.AddColumn<int>(
                name: "missed_inbound_calls",
                table: "daily_tenant_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "ring_measured_calls",
                table: "daily_tenant_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "short_calls",
                table: "daily_tenant_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // This counter is bigint with a long default of 0L, unlike the integer columns, so a
            // summed seconds total gets the range of a 64-bit column.
            migrationBuilder.AddColumn<long>(
                name: "total_ring_duration_seconds",
                table: "daily_tenant_usages",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<int>(
                name: "unique_customers",
                table: "daily_tenant_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // CREATE OR REPLACE lets this statement run even when a v_call_facts view already
            // exists. Legacy rows count as answered when the status is completed or successful, or
            // when the status is blank and call_duration is above zero. For example, a blank
            // status with 45 seconds is answered, but a status of Failed with 45 seconds is not. A
            // legacy medium outside the listed names, including a blank one, becomes Web, and any
            // direction other than incomingcall becomes OutgoingCall. Only call_logs rows also
            // count as voicemail through a non-deleted Voicemail activity message.
            migrationBuilder.Sql(CallFactsViewSql);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // IF EXISTS keeps this from failing when the view is already gone; the view is removed
            // before the columns, which reverses the order used in Up.
            migrationBuilder.Sql("DROP VIEW IF EXISTS v_call_facts;");

            // Dropping a column discards the values it holds; running Up again brings the column
            // back with every row set to 0.
            migrationBuilder.DropColumn(
                name: "missed_inbound_calls",
                table: "daily_tenant_usages");

            migrationBuilder.DropColumn(
                name: "ring_measured_calls",
                table: "daily_tenant_usages");

            migrationBuilder.DropColumn(
                name: "short_calls",
                table: "daily_tenant_usages");

            migrationBuilder.DropColumn(
                name: "total_ring_duration_seconds",
                table: "daily_tenant_usages");

            migrationBuilder.DropColumn(
                name: "unique_customers",
                table: "daily_tenant_usages");
        }
    }
}
