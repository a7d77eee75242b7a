/*
 * Removes ten columns from the users table and, when rolled back, recreates them with their
 * earlier column types. Up and Down must stay mirror images so that rolling back restores the same
 * schema; rolling back does not bring back any data that Up deleted.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <summary>
    /// The DbContext attribute ties this migration to CyvitixDbContext, and EF Core orders
    /// migrations by the id string in the Migration attribute, so changing that id changes where
    /// this step runs in the sequence.
    /// </summary>
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260813210000_DropUnusedUserFields")]
    public class DropUnusedUserFields : Migration
    {
        /// <summary>
        /// Each DropColumn deletes the column together with every value stored in it, so running
        /// this on a populated database loses that data permanently.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "display_number",
                table: "users");

            migrationBuilder.DropColumn(
                name: "deskphone_enabled",
                table: "users");

            migrationBuilder.DropColumn(
                name: "photo_details",
                table: "users");

            migrationBuilder.DropColumn(
                name: "organisation_details",
                table: "users");

            migrationBuilder.DropColumn(
                name: "twilio_vo_ip_details",
                table: "users");

            migrationBuilder.DropColumn(
                name: "availability_time_slots",
                table: "users");

            migrationBuilder.DropColumn(
                name: "document_tray_info",
                table: "users");

            migrationBuilder.DropColumn(
                name: "route_destination_id",
                table: "users");

            migrationBuilder.DropColumn(
                name: "service_data",
                table: "users");

            migrationBuilder.DropColumn(
                name: "service_limit",
                table: "users");
        }

        /// <summary>
        /// Recreates the ten columns on the existing users table, so each column must either allow
        /// nulls or have a default to fill the rows that are already there.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so the empty-string default is what existing rows
            // receive; without a default, adding the column to a table with rows would fail.
            migrationBuilder.AddColumn<string>(
                name: "display_number",
                table: "users",
                type: "character varying(25)",
                maxLength: 25,
                nullable: false,
                defaultValue: string.Empty);

            // The column is non-nullable, so every existing row is set to false.
            migrationBuilder.AddColumn<bool>(
                name: "deskphone_enabled",
                table: "users",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Seven columns, this one included, come back as nullable jsonb mapped to string, so
            // existing rows hold null rather than their old contents.
            migrationBuilder.AddColumn<string>(
                name: "photo_details",
                table: "users",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "organisation_details",
                table: "users",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "twilio_vo_ip_details",
                table: "users",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "availability_time_slots",
                table: "users",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "document_tray_info",
                table: "users",
                type: "jsonb",
                nullable: true);

            // The type name and maxLength both give 128, so the restored column matches its
            // earlier width.
            migrationBuilder.AddColumn<string>(
                name: "route_destination_id",
                table: "users",
                type: "character varying(128)",
                maxLength: 128,
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "service_data",
                table: "users",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "service_limit",
                table: "users",
                type: "jsonb",
                nullable: true);
        }
    }
}
