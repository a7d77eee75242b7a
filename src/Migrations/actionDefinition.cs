/*
 * Removes the duplicate "1"-suffixed contact, team and user reference columns from the SMS and
 * email record tables and adds a tenant-scoped table of action definitions. Up first detaches each
 * old column from its foreign key and index, then drops the column, and only then creates the new
 * table and its index. Down undoes this in mirror order: it drops the new table, re-adds the
 * columns, indexes them, and finally reattaches the foreign keys. EF Core runs Up when applying
 * this migration and Down when rolling back past it.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230807080125_actionDefinition")]
    public partial class actionDefinition : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Five foreign keys are released first, two on email_records and three on sms_records,
            // so that each "1" column is free of constraints before its index and the column
            // itself are removed below.
            migrationBuilder.DropForeignKey(
                name: "fk_email_records_teams_team_id1",
                table: "email_records");

            migrationBuilder.DropForeignKey(
                name: "fk_email_records_users_user_id1",
                table: "email_records");

            migrationBuilder.DropForeignKey(
                name: "fk_sms_records_contacts_contact_id1",
                table: "sms_records");

            migrationBuilder.DropForeignKey(
                name: "fk_sms_records_teams_team_id1",
                table: "sms_records");

            migrationBuilder.DropForeignKey(
                name: "fk_sms_records_users_user_id1",
                table: "sms_records");

            // These index names match those that Down recreates, so the two methods stay
            // symmetric; a renamed index here must be renamed there too.
            migrationBuilder.DropIndex(
                name: "ix_sms_records_contact_id1",
                table: "sms_records");

            migrationBuilder.DropIndex(
                name: "ix_sms_records_team_id1",
                table: "sms_records");

            migrationBuilder.DropIndex(
                name: "ix_sms_records_user_id1",
                table: "sms_records");

            migrationBuilder.DropIndex(
                name: "ix_email_records_team_id1",
                table: "email_records");

            migrationBuilder.DropIndex(
                name: "ix_email_records_user_id1",
                table: "email_records");

            // Dropping these columns discards whatever values they held, and Down cannot bring
            // that data back.
            migrationBuilder.DropColumn(
                name: "contact_id1",
                table: "sms_records");

            migrationBuilder.DropColumn(
                name: "team_id1",
                table: "sms_records");

            migrationBuilder.DropColumn(
                name: "user_id1",
                table: "sms_records");

            migrationBuilder.DropColumn(
                name: "team_id1",
                table: "email_records");

            migrationBuilder.DropColumn(
                name: "user_id1",
                table: "email_records");

            // The is_active and is_deleted columns are non-nullable and have no default value, so
            // every insert must supply both. The three varchar(55) columns reject strings longer
            // than 55 characters, for example a tenant code of 56 characters.
            migrationBuilder.CreateTable(
                name: "action_definitions",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    action_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    tags = table.Column<string>(type: "jsonb", nullable: true),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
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
                    // The primary key is the text id alone, so two rows cannot share an id even
                    // under different tenant codes.
                    table.PrimaryKey("pk_action_definitions", x => x.id);
                });

            // This composite index is not unique. Its leading column is id, so it serves lookups
            // on id by itself as well as lookups on id together with tenant_code.
            migrationBuilder.CreateIndex(
                name: "ix_action_definitions_id_tenant_code",
                table: "action_definitions",
                columns: ["id", "tenant_code"]);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The table is dropped first because no other table in this migration depends on it,
            // and all of its rows are lost on rollback.
            migrationBuilder.DropTable(
                name: "action_definitions");

            // The columns come back as nullable text, so existing rows receive NULL in each of
            // them. They must exist before the indexes and foreign keys below can refer to them.
            migrationBuilder.AddColumn<string>(
                name: "contact_id1",
                table: "sms_records",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "team_id1",
                table: "sms_records",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "user_id1",
                table: "sms_records",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "team_id1",
                table: "email_records",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "user_id1",
                table: "email_records",
                type: "text",
                nullable: true);

            // These single-column indexes restore the names and columns that Up dropped, one for
            // each re-added column.
            migrationBuilder.CreateIndex(
                name: "ix_sms_records_contact_id1",
                table: "sms_records",
                column: "contact_id1");

            migrationBuilder.CreateIndex(
                name: "ix_sms_records_team_id1",
                table: "sms_records",
                column: "team_id1");

            migrationBuilder.CreateIndex(
                name: "ix_sms_records_user_id1",
                table: "sms_records",
                column: "user_id1");

            migrationBuilder.CreateIndex(
                name: "ix_email_records_team_id1",
                table: "email_records",
                column: "team_id1");

            migrationBuilder.CreateIndex(
                name: "ix_email_records_user_id1",
                table: "email_records",
                column: "user_id1");

            // The foreign keys are added last because they need both the column and the referenced
            // tables' id keys to be in place. Rows holding NULL, which after rollback means every
            // existing row, pass the check.
            migrationBuilder.AddForeignKey(
                name: "fk_email_records_teams_team_id1",
                table: "email_records",
                column: "team_id1",
                principalTable: "teams",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_email_records_users_user_id1",
                table: "email_records",
                column: "user_id1",
                principalTable: "users",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_sms_records_contacts_contact_id1",
                table: "sms_records",
                column: "contact_id1",
                principalTable: "contacts",
                principalColumn: "id");

            migrationBuilder.AddForeignKey(
                name: "fk_sms_records_teams_team_id1",
                table: "sms_records",
                column: "team_id1",
                principalTable: "teams",
                principalColumn: "id");

            // As the last of the five, this key completes the mirror of the first block in Up. Any
            // change to one list should be made in the other as well.
            migrationBuilder.AddForeignKey(
                name: "fk_sms_records_users_user_id1",
                table: "sms_records",
                column: "user_id1",
                principalTable: "users",
                principalColumn: "id");
        }
    }
}
