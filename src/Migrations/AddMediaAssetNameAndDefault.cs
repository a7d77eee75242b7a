/*
 * Adds a display name and a default flag to media_assets and backfills both for rows that are not
 * deleted. It then enforces at most one default per tenant_code, owner_type, owner_id and purpose
 * slot with a filtered unique index. Up fills in the data before creating that index, and Down
 * undoes the steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class AddMediaAssetNameAndDefault : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Non-nullable with a false default, so every existing row starts as non-default. The
            // later UPDATE sets exactly one active, non-deleted row per slot to true; a slot with
            // no active row gets no default.
            migrationBuilder.AddColumn<bool>(
                name: "is_default",
                table: "media_assets",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Deleted rows keep the empty default because the name backfill skips them. Traced
            // through the SQL, three live Hold rows become "Hold music 1", "Hold music 2" and
            // "Hold music 3", ordered by created_date with nulls first and then by id. A lone row
            // stays "Hold music", and an unmapped purpose is used as its own name.
            migrationBuilder.AddColumn<string>(
                name: "name",
                table: "media_assets",
                type: "character varying(120)",
                maxLength: 120,
                nullable: false,
                defaultValue: "");

            // Backfill a readable name for every live migrated asset, numbering
            // duplicates per (tenant, owner, purpose): "Voicemail greeting",
            // then "Voicemail greeting 2", "Voicemail greeting 3", ...
            migrationBuilder.Sql(
                """
                WITH ranked AS (
                    SELECT id,
                           ROW_NUMBER() OVER w AS n,
                           COUNT(*) OVER (PARTITION BY tenant_code, owner_type, owner_id, purpose) AS total
                    FROM media_assets
                    WHERE is_deleted = false
                    WINDOW w AS (PARTITION BY tenant_code, owner_type, owner_id, purpose
                                 ORDER BY created_date NULLS FIRST, id)
                )
                UPDATE media_assets AS m
                SET name = CASE m.purpose
                               WHEN 'Voicemail' THEN 'Voicemail greeting'
                               WHEN 'Hold' THEN 'Hold music'
                               WHEN 'Waiting' THEN 'Queue waiting music'
                               WHEN 'Welcome' THEN 'Welcome message'
                               WHEN 'MenuIvr' THEN 'IVR menu'
                               WHEN 'OutOfHours' THEN 'Out of hours message'
                               WHEN 'NotAvailable' THEN 'Not available message'
                               WHEN 'Ringtone' THEN 'Ringtone'
                               ELSE m.purpose
                           END
                           || CASE WHEN r.total > 1 THEN ' ' || r.n ELSE '' END
                FROM ranked AS r
                WHERE m.id = r.id;
                """);

            // Mark each slot's most-recently-updated active asset as its default.
            migrationBuilder.Sql(
                """
                UPDATE media_assets
                SET is_default = true
                WHERE id IN (
                    SELECT DISTINCT ON (tenant_code, owner_type, owner_id, purpose) id
                    FROM media_assets
                    WHERE is_deleted = false AND is_active = true
                    ORDER BY tenant_code, owner_type, owner_id, purpose,
                             COALESCE(modified_date, created_date) DESC NULLS LAST, id
                );
                """);

            // Creating the index succeeds on existing data because DISTINCT ON picks one row per
            // slot, the newest by modified_date, falling back to created_date, with id breaking
            // ties. Rows that are deleted or not defaults fall outside the filter.
            migrationBuilder.CreateIndex(
                name: "ux_media_assets_one_default",
                table: "media_assets",
                columns: new[] { "tenant_code", "owner_type", "owner_id", "purpose" },
                unique: true,
                filter: "is_default = true AND is_deleted = false");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex(
                name: "ux_media_assets_one_default",
                table: "media_assets");

            // Dropping the columns discards the backfilled names and flags, and running Up again
            // recomputes them from the current rows.
            migrationBuilder.DropColumn(
                name: "is_default",
                table: "media_assets");

            migrationBuilder.DropColumn(
                name: "name",
                table: "media_assets");
        }
    }
}
