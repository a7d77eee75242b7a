/*
 * Extends the daily usage schema in PostgreSQL through Entity Framework Core. Up adds a
 * voicemail_calls counter to the tenant, user and team daily usage tables. It then creates
 * daily_call_outcome_usages, which holds aggregate call figures per tenant, call outcome and day,
 * and indexes it for date and tenant lookups. The attributes bind the migration to
 * CyvitixDbContext, and EF Core orders it among the other migrations by the timestamp prefix of
 * its identifier.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260521120000_AddDailyCallOutcomeUsageAndVoicemailCounts")]
    public partial class AddDailyCallOutcomeUsageAndVoicemailCounts : Migration
    {
        /// <summary>
        /// The steps run in sequence, and the new table must exist before any of its indexes can be
        /// created.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-null with a default of 0, so rows already in the table are filled
            // with zero instead of breaking the NOT NULL rule; the user and team tables below
            // follow the same pattern.
            migrationBuilder.AddColumn<int>(
                name: "voicemail_calls",
                table: "daily_tenant_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "voicemail_calls",
                table: "daily_user_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "voicemail_calls",
                table: "daily_team_usages",
                type: "integer",
                nullable: false,
                defaultValue: 0);

            // No column here has a default value, so every insert must supply id, call_outcome,
            // each counter and average_sentiment_score; tenant_code may be null.
            migrationBuilder.CreateTable(
                name: "daily_call_outcome_usages",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    call_outcome = table.Column<string>(type: "character varying(256)", maxLength: 256, nullable: false),
                    call_count = table.Column<int>(type: "integer", nullable: false),
                    total_call_duration_seconds = table.Column<long>(type: "bigint", nullable: false),
                    inbound_calls = table.Column<int>(type: "integer", nullable: false),
                    outbound_calls = table.Column<int>(type: "integer", nullable: false),
                    average_sentiment_score = table.Column<double>(type: "double precision", nullable: false),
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
                    table.PrimaryKey("pk_daily_call_outcome_usages", x => x.id);
                });

            // This index serves date-range queries across all tenants.
            migrationBuilder.CreateIndex(
                name: "ix_daily_call_outcome_usages_date",
                table: "daily_call_outcome_usages",
                column: "date");

            // Tenant-scoped date queries use this index, with tenant_code leading.
            migrationBuilder.CreateIndex(
                name: "ix_daily_call_outcome_usages_tenant_code_date",
                table: "daily_call_outcome_usages",
                columns: new[] { "tenant_code", "date" });

            // Only one row is allowed per tenant, outcome and day, so daily aggregation must
            // update an existing row rather than add a second one. PostgreSQL treats NULLs as
            // distinct here by default, so rows with a null tenant_code are not limited by this
            // rule.
            migrationBuilder.CreateIndex(
                name: "ix_daily_call_outcome_usages_tenant_code_call_outcome_date",
                table: "daily_call_outcome_usages",
                columns: new[] { "tenant_code", "call_outcome", "date" },
                unique: true);
        }
    }
}
