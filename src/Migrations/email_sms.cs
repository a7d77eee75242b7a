/*
 * Defines an Entity Framework Core migration for PostgreSQL that adds two tables, email_records
 * and sms_records. Each table is keyed by a text id and has nullable text columns linking to the
 * id of teams and users, and for SMS also to contacts. Up first builds each table with its key and
 * foreign keys in one CreateTable call, then indexes the link columns. Only after both tables
 * exist does it add a second set of nullable team, user and contact link columns, each with its
 * own index and foreign key. Down undoes Up by dropping both tables whole, and the teams, users
 * and contacts tables must already have an id column when Up runs.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;
public partial class email_sms : Migration
{
    /// <summary>
    /// Creates email_records and sms_records.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The recipient lists to_address, to_cc and to_bcc are jsonb held as strings, so
        // PostgreSQL accepts only well-formed JSON text there. The character varying(n) columns
        // reject longer text, so a provider of 9 non-blank characters fails the insert. Only id
        // and is_deleted are NOT NULL, and no defaults are declared, so every insert must supply
        // both.
        migrationBuilder.CreateTable(
            name: "email_records",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false),
                user_id = table.Column<string>(type: "text", nullable: true),
                team_id = table.Column<string>(type: "text", nullable: true),
                remote_id = table.Column<string>(type: "text", nullable: true),
                subject = table.Column<string>(type: "text", nullable: true),
                attachment_url = table.Column<string>(type: "text", nullable: true),
                attachment_file_name = table.Column<string>(type: "text", nullable: true),
                from_address = table.Column<string>(type: "text", nullable: true),
                to_address = table.Column<string>(type: "jsonb", nullable: true),
                to_cc = table.Column<string>(type: "jsonb", nullable: true),
                to_bcc = table.Column<string>(type: "jsonb", nullable: true),
                body = table.Column<string>(type: "text", nullable: true),
                provider = table.Column<string>(type: "character varying(8)", maxLength: 8, nullable: true),
                body_type = table.Column<string>(type: "character varying(9)", maxLength: 9, nullable: true),
                status = table.Column<string>(type: "character varying(9)", maxLength: 9, nullable: true),
                email_direction = table.Column<string>(type: "character varying(8)", maxLength: 8, nullable: true),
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
                // The id is free text with no generator declared here, so the caller must supply a
                // unique value. A repeated id fails the insert.
                table.PrimaryKey("pk_email_records", x => x.id);
                // No onDelete is given, so the EF Core default of NoAction applies: deleting a
                // team that is still referenced here fails, while a null team_id is never checked.
                table.ForeignKey(
                    name: "fk_email_records_teams_team_id",
                    column: x => x.team_id,
                    principalTable: "teams",
                    principalColumn: "id");
                table.ForeignKey(
                    name: "fk_email_records_users_user_id",
                    column: x => x.user_id,
                    principalTable: "users",
                    principalColumn: "id");
            });

        // The index leads with id, which the primary key already makes unique. It can serve
        // lookups that filter on id and tenant_code together, though it is not declared unique
        // itself.
        migrationBuilder.CreateIndex(
            name: "ix_email_records_id_tenant_code",
            table: "email_records",
            columns: new[] { "id", "tenant_code" });

        // PostgreSQL does not index foreign key columns on its own. These indexes serve joins by
        // team or user and the reference checks run when a team or user row is deleted.
        migrationBuilder.CreateIndex(
            name: "ix_email_records_team_id",
            table: "email_records",
            column: "team_id");

        migrationBuilder.CreateIndex(
            name: "ix_email_records_user_id",
            table: "email_records",
            column: "user_id");

        // Built the same way as email_records, with the same tenant, audit and soft-delete
        // columns. Here the free-form data is crm_info as jsonb, and delivery_status may hold up
        // to 55 characters.
        migrationBuilder.CreateTable(
            name: "sms_records",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false),
                user_id = table.Column<string>(type: "text", nullable: true),
                team_id = table.Column<string>(type: "text", nullable: true),
                contact_id = table.Column<string>(type: "text", nullable: true),
                message = table.Column<string>(type: "text", nullable: true),
                number = table.Column<string>(type: "text", nullable: true),
                template_title = table.Column<string>(type: "text", nullable: true),
                remote_id = table.Column<string>(type: "text", nullable: true),
                delivery_status = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                crm_info = table.Column<string>(type: "jsonb", nullable: true),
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
                table.PrimaryKey("pk_sms_records", x => x.id);
                // sms_records carries three foreign keys, all with the default NoAction. A
                // contact, team or user row still referenced by an SMS cannot be deleted, and a
                // null link is never checked.
                table.ForeignKey(
                    name: "fk_sms_records_contacts_contact_id",
                    column: x => x.contact_id,
                    principalTable: "contacts",
                    principalColumn: "id");
                table.ForeignKey(
                    name: "fk_sms_records_teams_team_id",
                    column: x => x.team_id,
                    principalTable: "teams",
                    principalColumn: "id");
                table.ForeignKey(
                    name: "fk_sms_records_users_user_id",
                    column: x => x.user_id,
                    principalTable: "users",
                    principalColumn: "id");
            });

        migrationBuilder.CreateIndex(
            name: "ix_sms_records_contact_id",
            table: "sms_records",
            column: "contact_id");

        // Same id-first composite index as on email_records, for lookups by id and tenant_code
        // together.
        migrationBuilder.CreateIndex(
            name: "ix_sms_records_id_tenant_code",
            table: "sms_records",
            columns: new[] { "id", "tenant_code" });

        migrationBuilder.CreateIndex(
            name: "ix_sms_records_team_id",
            table: "sms_records",
            column: "team_id");

        migrationBuilder.CreateIndex(
            name: "ix_sms_records_user_id",
            table: "sms_records",
            column: "user_id");

        // The duplicate *_id1 links, which actionDefinition drops again.
        migrationBuilder.AddColumn<string>(
            name: "team_id1",
            table: "email_records",
            type: "text",
            nullable: true);

        // Each *_id1 column must exist before its index and foreign key, so the order within each
        // triple is AddColumn, CreateIndex, then AddForeignKey. The table is still empty at this
        // point, and the column is nullable, so it needs no default.
        migrationBuilder.CreateIndex(
            name: "ix_email_records_team_id1",
            table: "email_records",
            column: "team_id1");

        // This key points at teams.id just as fk_email_records_teams_team_id does, and it also
        // uses NoAction. A team row referenced through either column blocks that team's deletion.
        migrationBuilder.AddForeignKey(
            name: "fk_email_records_teams_team_id1",
            table: "email_records",
            column: "team_id1",
            principalTable: "teams",
            principalColumn: "id");

        migrationBuilder.AddColumn<string>(
            name: "user_id1",
            table: "email_records",
            type: "text",
            nullable: true);

        migrationBuilder.CreateIndex(
            name: "ix_email_records_user_id1",
            table: "email_records",
            column: "user_id1");

        migrationBuilder.AddForeignKey(
            name: "fk_email_records_users_user_id1",
            table: "email_records",
            column: "user_id1",
            principalTable: "users",
            principalColumn: "id");

        // The sms_records block repeats the same three steps for contact_id1, team_id1 and
        // user_id1, following the same pattern as on email_records.
        migrationBuilder.AddColumn<string>(
            name: "contact_id1",
            table: "sms_records",
            type: "text",
            nullable: true);

        migrationBuilder.CreateIndex(
            name: "ix_sms_records_contact_id1",
            table: "sms_records",
            column: "contact_id1");

        migrationBuilder.AddForeignKey(
            name: "fk_sms_records_contacts_contact_id1",
            table: "sms_records",
            column: "contact_id1",
            principalTable: "contacts",
            principalColumn: "id");

        migrationBuilder.AddColumn<string>(
            name: "team_id1",
            table: "sms_records",
            type: "text",
            nullable: true);

        migrationBuilder.CreateIndex(
            name: "ix_sms_records_team_id1",
            table: "sms_records",
            column: "team_id1");

        migrationBuilder.AddForeignKey(
            name: "fk_sms_records_teams_team_id1",
            table: "sms_records",
            column: "team_id1",
            principalTable: "teams",
            principalColumn: "id");

        migrationBuilder.AddColumn<string>(
            name: "user_id1",
            table: "sms_records",
            type: "text",
            nullable: true);

        migrationBuilder.CreateIndex(
            name: "ix_sms_records_user_id1",
            table: "sms_records",
            column: "user_id1");

        // This is the last of the five added foreign keys. After it, each link column has both its
        // own index and its own constraint.
        migrationBuilder.AddForeignKey(
            name: "fk_sms_records_users_user_id1",
            table: "sms_records",
            column: "user_id1",
            principalTable: "users",
            principalColumn: "id");
    }

    /// <summary>
    /// Down drops only the two tables. In PostgreSQL a DROP TABLE also removes that table's indexes
    /// and foreign key constraints, including the *_id1 ones, so no separate drops are needed, and
    /// teams, users and contacts stay untouched.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(
            name: "email_records");

        // Neither new table references the other, so the order of the two drops does not matter.
        migrationBuilder.DropTable(
            name: "sms_records");
    }
}
