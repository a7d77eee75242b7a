using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <inheritdoc />
public partial class case_contactSchedule_customFieldDef_opportunity : Migration
{
    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign key is dropped first because its name carries the plural table name; it is
        // recreated under the singular name once the table is renamed back.
        migrationBuilder.DropForeignKey(
            name: "fk_contact_crm_datas_contacts_contact_id",
            table: "contact_crm_datas");

        migrationBuilder.DropTable(
            name: "cases");

        migrationBuilder.DropTable(
            name: "contact_schedules");

        migrationBuilder.DropTable(
            name: "custom_fields_definitions");

        migrationBuilder.DropTable(
            name: "opportunities");

        // The primary key is dropped before the rename and added again later, so its name can
        // follow the restored table name.
        migrationBuilder.DropPrimaryKey(
            name: "pk_contact_crm_datas",
            table: "contact_crm_datas");

        migrationBuilder.RenameTable(
            name: "contact_crm_datas",
            newName: "contact_crm_data");

        migrationBuilder.RenameIndex(
            name: "ix_contact_crm_datas_id_tenant_code",
            table: "contact_crm_data",
            newName: "ix_contact_crm_data_id_tenant_code");

        migrationBuilder.RenameIndex(
            name: "ix_contact_crm_datas_contact_id",
            table: "contact_crm_data",
            newName: "ix_contact_crm_data_contact_id");

        // Nullable so existing contact rows can take the column without a default; earlier
        // scheduled-call values are not restored.
        migrationBuilder.AddColumn<string>(
            name: "scheduled_calls",
            table: "contacts",
            type: "jsonb",
            nullable: true);

        migrationBuilder.AddPrimaryKey(
            name: "pk_contact_crm_data",
            table: "contact_crm_data",
            column: "id");

        // Cascade: deleting a contact deletes its CRM data rows.
        migrationBuilder.AddForeignKey(
            name: "fk_contact_crm_data_contacts_contact_id",
            table: "contact_crm_data",
            column: "contact_id",
            principalTable: "contacts",
            principalColumn: "id",
            onDelete: ReferentialAction.Cascade);
    }
}
