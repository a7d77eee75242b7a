/*
 * Adjusts the PostgreSQL schema through Entity Framework Core. Up renames contact_crm_data to
 * contact_crm_datas and gives its key, foreign key and indexes names that match. It drops the
 * jsonb column contacts.scheduled_calls and creates four tables: cases, contact_schedules,
 * custom_fields_definitions and opportunities. Down undoes each step, dropping the new tables and
 * restoring the singular names. Both methods order their steps so that every constraint and index
 * is renamed or rebuilt against the table name current at that point.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <inheritdoc />
[DbContext(typeof(CyvitixDbContext))]
[Migration("20230730100000_case_contactSchedule_customFieldDef_opportunity")]
public partial class case_contactSchedule_customFieldDef_opportunity : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // The reverse of Down: contact_crm_data takes the plural name with its keys and indexes,
        // contacts.scheduled_calls gives way to contact_schedules, and cases, custom field
        // definitions and opportunities are created.
        migrationBuilder.DropForeignKey(
            name: "fk_contact_crm_data_contacts_contact_id",
            table: "contact_crm_data");

        // PostgreSQL keeps a constraint's name when its table is renamed. The key is dropped here
        // and added again after the rename so that its name follows the new table name.
        migrationBuilder.DropPrimaryKey(
            name: "pk_contact_crm_data",
            table: "contact_crm_data");

        // No statement in this migration copies scheduled_calls into contact_schedules, so
        // whatever the column held is discarded when it is dropped.
        migrationBuilder.DropColumn(
            name: "scheduled_calls",
            table: "contacts");

        // Renaming the table keeps its rows and its indexes, but the indexes keep their old names.
        // The two RenameIndex calls below fix that.
        migrationBuilder.RenameTable(
            name: "contact_crm_data",
            newName: "contact_crm_datas");

        // The table argument already uses the new plural name because the rename above has run by
        // this point.
        migrationBuilder.RenameIndex(
            name: "ix_contact_crm_data_id_tenant_code",
            table: "contact_crm_datas",
            newName: "ix_contact_crm_datas_id_tenant_code");

        migrationBuilder.RenameIndex(
            name: "ix_contact_crm_data_contact_id",
            table: "contact_crm_datas",
            newName: "ix_contact_crm_datas_contact_id");

        // The key goes back on id alone, so the primary key is the same as before and only its
        // name changes.
        migrationBuilder.AddPrimaryKey(
            name: "pk_contact_crm_datas",
            table: "contact_crm_datas",
            column: "id");

        // Cascade means that deleting a contact also deletes its contact_crm_datas rows, as the
        // dropped foreign key did.
        migrationBuilder.AddForeignKey(
            name: "fk_contact_crm_datas_contacts_contact_id",
            table: "contact_crm_datas",
            column: "contact_id",
            principalTable: "contacts",
            principalColumn: "id",
            onDelete: ReferentialAction.Cascade);

        // The audit columns (tenant_code and the created, modified and deleted fields) repeat in
        // every table this migration creates. is_deleted is the only one that is not nullable.
        migrationBuilder.CreateTable(
            name: "cases",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false),
                campaign_id = table.Column<string>(type: "text", nullable: true),
                contact_id = table.Column<string>(type: "text", nullable: true),
                account_id = table.Column<string>(type: "text", nullable: true),
                custom_field = table.Column<string>(type: "jsonb", nullable: true),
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
                table.PrimaryKey("pk_cases", x => x.id);
                // No onDelete is given, so the library's default NO ACTION applies. PostgreSQL
                // refuses to delete an account while a case still references it. The campaign and
                // contact keys below work the same way.
                table.ForeignKey(
                    name: "fk_cases_accounts_account_id",
                    column: x => x.account_id,
                    principalTable: "accounts",
                    principalColumn: "id");
                table.ForeignKey(
                    name: "fk_cases_campaigns_campaign_id",
                    column: x => x.campaign_id,
                    principalTable: "campaigns",
                    principalColumn: "id");
                table.ForeignKey(
                    name: "fk_cases_contacts_contact_id",
                    column: x => x.contact_id,
                    principalTable: "contacts",
                    principalColumn: "id");
            });

        // EF Core gives each foreign key column its own index so that joins and referential checks
        // on that column do not scan the table.
        migrationBuilder.CreateIndex(
            name: "ix_cases_account_id",
            table: "cases",
            column: "account_id");

        migrationBuilder.CreateIndex(
            name: "ix_cases_campaign_id",
            table: "cases",
            column: "campaign_id");

        migrationBuilder.CreateIndex(
            name: "ix_cases_contact_id",
            table: "cases",
            column: "contact_id");

        // Creates a non-unique composite index that leads with id, followed by tenant_code.
        // Uniqueness already comes from pk_cases on id.
        migrationBuilder.CreateIndex(
            name: "ix_cases_id_tenant_code",
            table: "cases",
            columns: new[] { "id", "tenant_code" });

        // Each row ties one contact, which is required, to an optional user. Its time slots are
        // kept as jsonb in scheduled_slots.
        migrationBuilder.CreateTable(
            name: "contact_schedules",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false),
                contact_id = table.Column<string>(type: "text", nullable: false),
                user_id = table.Column<string>(type: "text", nullable: true),
                scheduled_slots = table.Column<string>(type: "jsonb", nullable: true),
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
                table.PrimaryKey("pk_contact_schedules", x => x.id);
                // Deleting a contact cascades to its schedules. The user key below uses NO ACTION,
                // so deleting a user who still has schedules fails.
                table.ForeignKey(
                    name: "fk_contact_schedules_contacts_contact_id",
                    column: x => x.contact_id,
                    principalTable: "contacts",
                    principalColumn: "id",
                    onDelete: ReferentialAction.Cascade);
                table.ForeignKey(
                    name: "fk_contact_schedules_users_user_id",
                    column: x => x.user_id,
                    principalTable: "users",
                    principalColumn: "id");
            });

        migrationBuilder.CreateIndex(
            name: "ix_contact_schedules_contact_id",
            table: "contact_schedules",
            column: "contact_id");

        // Creates a four-column index ordered id, tenant_code, contact_id, user_id. A lookup can
        // use it only through a leading prefix of those columns, starting with id.
        migrationBuilder.CreateIndex(
            name: "ix_contact_schedules_id_tenant_code_contact_id_user_id",
            table: "contact_schedules",
            columns: new[] { "id", "tenant_code", "contact_id", "user_id" });

        migrationBuilder.CreateIndex(
            name: "ix_contact_schedules_user_id",
            table: "contact_schedules",
            column: "user_id");

        // Creates a table with no foreign keys. type is required and limited to 255 characters,
        // and the definitions themselves sit in the custom_fields jsonb column.
        migrationBuilder.CreateTable(
            name: "custom_fields_definitions",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false),
                type = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: false),
                tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                custom_fields = table.Column<string>(type: "jsonb", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("pk_custom_fields_definitions", x => x.id);
            });

        migrationBuilder.CreateIndex(
            name: "ix_custom_fields_definitions_id_tenant_code",
            table: "custom_fields_definitions",
            columns: new[] { "id", "tenant_code" });

        // amount is numeric with no precision or scale, so PostgreSQL stores it at arbitrary
        // precision. owner_id and remote_id are plain text columns with no foreign key and no
        // index.
        migrationBuilder.CreateTable(
            name: "opportunities",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false),
                remote_id = table.Column<string>(type: "text", nullable: true),
                name = table.Column<string>(type: "text", nullable: true),
                description = table.Column<string>(type: "text", nullable: true),
                campaign_id = table.Column<string>(type: "text", nullable: true),
                owner_id = table.Column<string>(type: "text", nullable: true),
                custom_field = table.Column<string>(type: "jsonb", nullable: true),
                contact_id = table.Column<string>(type: "text", nullable: true),
                account_id = table.Column<string>(type: "text", nullable: true),
                close_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                amount = table.Column<decimal>(type: "numeric", nullable: true),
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
                table.PrimaryKey("pk_opportunities", x => x.id);
                // Like cases, an opportunity references an account, a campaign and a contact, each
                // optional and each under NO ACTION.
                table.ForeignKey(
                    name: "fk_opportunities_accounts_account_id",
                    column: x => x.account_id,
                    principalTable: "accounts",
                    principalColumn: "id");
                table.ForeignKey(
                    name: "fk_opportunities_campaigns_campaign_id",
                    column: x => x.campaign_id,
                    principalTable: "campaigns",
                    principalColumn: "id");
                table.ForeignKey(
                    name: "fk_opportunities_contacts_contact_id",
                    column: x => x.contact_id,
                    principalTable: "contacts",
                    principalColumn: "id");
            });

        migrationBuilder.CreateIndex(
            name: "ix_opportunities_account_id",
            table: "opportunities",
            column: "account_id");

        migrationBuilder.CreateIndex(
            name: "ix_opportunities_campaign_id",
            table: "opportunities",
            column: "campaign_id");

        migrationBuilder.CreateIndex(
            name: "ix_opportunities_contact_id",
            table: "opportunities",
            column: "contact_id");

        migrationBuilder.CreateIndex(
            name: "ix_opportunities_id_tenant_code",
            table: "opportunities",
            columns: new[] { "id", "tenant_code" });
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign key is dropped first so that it can be re-created after the renames under
        // the singular name fk_contact_crm_data_contacts_contact_id.
        migrationBuilder.DropForeignKey(
            name: "fk_contact_crm_datas_contacts_contact_id",
            table: "contact_crm_datas");

        // The four tables reference only pre-existing tables (contacts, accounts, campaigns and
        // users) and not one another, so they can be dropped in any order.
        migrationBuilder.DropTable(
            name: "cases");

        migrationBuilder.DropTable(
            name: "contact_schedules");

        migrationBuilder.DropTable(
            name: "custom_fields_definitions");

        migrationBuilder.DropTable(
            name: "opportunities");

        // Like the forward step, the key is dropped before the rename so that it can be re-added
        // under the singular name.
        migrationBuilder.DropPrimaryKey(
            name: "pk_contact_crm_datas",
            table: "contact_crm_datas");

        migrationBuilder.RenameTable(
            name: "contact_crm_datas",
            newName: "contact_crm_data");

        // The index renames address the table by its singular name because the table was renamed
        // just above.
        migrationBuilder.RenameIndex(
            name: "ix_contact_crm_datas_id_tenant_code",
            table: "contact_crm_data",
            newName: "ix_contact_crm_data_id_tenant_code");

        migrationBuilder.RenameIndex(
            name: "ix_contact_crm_datas_contact_id",
            table: "contact_crm_data",
            newName: "ix_contact_crm_data_contact_id");

        // Re-adds the column as nullable jsonb. Every existing contact gets null in
        // scheduled_calls, because nothing here moves the slots back from contact_schedules.
        migrationBuilder.AddColumn<string>(
            name: "scheduled_calls",
            table: "contacts",
            type: "jsonb",
            nullable: true);

        // Restores the primary key on id under its original singular name.
        migrationBuilder.AddPrimaryKey(
            name: "pk_contact_crm_data",
            table: "contact_crm_data",
            column: "id");

        // Restores the cascading foreign key to contacts under its original name, which mirrors
        // the one Up dropped.
        migrationBuilder.AddForeignKey(
            name: "fk_contact_crm_data_contacts_contact_id",
            table: "contact_crm_data",
            column: "contact_id",
            principalTable: "contacts",
            principalColumn: "id",
            onDelete: ReferentialAction.Cascade);
    }
}
