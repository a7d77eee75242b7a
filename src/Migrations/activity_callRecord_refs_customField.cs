using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class activity_callRecord_refs_customField : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys are dropped first so the later table, index, key and rename steps
            // don't run into live constraints. The contact_crm_data key comes back under the
            // renamed table's name.
            migrationBuilder.DropForeignKey(
                name: "fk_call_records_contacts_contact_id",
                table: "call_records");

            migrationBuilder.DropForeignKey(
                name: "fk_contact_crm_data_contacts_contact_id",
                table: "contact_crm_data");

            // Dropping these tables deletes their rows. Nothing in this method copies that data
            // back into the JSON columns added to call_records below.
            migrationBuilder.DropTable(
                name: "activities");

            migrationBuilder.DropTable(
                name: "call_record_action_items");

            migrationBuilder.DropTable(
                name: "call_record_audit_events");

            migrationBuilder.DropTable(
                name: "call_record_bookmarks");

            migrationBuilder.DropTable(
                name: "call_record_conference_progress_events");

            migrationBuilder.DropTable(
                name: "call_record_progress_events");

            // This index served the call_records contact foreign key, so it is removed only after
            // that key is gone.
            migrationBuilder.DropIndex(
                name: "ix_call_records_contact_id",
                table: "call_records");

            // The primary key is dropped here and re-added further down under the
            // pk_contact_crm_datas name, because renaming the table keeps the old constraint name.
            migrationBuilder.DropPrimaryKey(
                name: "pk_contact_crm_data",
                table: "contact_crm_data");

            migrationBuilder.DropColumn(
                name: "custom_field_type",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "default_value",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "dependant_with",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "field_decimal_length",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "field_length",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "is_hidden",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "is_nullable",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "is_read_only",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "label",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "ordinal",
                table: "custom_fields_definitions");

            migrationBuilder.DropColumn(
                name: "remote_id",
                table: "custom_fields_definitions");

            migrationBuilder.RenameTable(
                name: "contact_crm_data",
                newName: "contact_crm_datas");

            // The column is renamed rather than dropped, so the pick-list data survives as
            // custom_fields.
            migrationBuilder.RenameColumn(
                name: "pick_list_values",
                table: "custom_fields_definitions",
                newName: "custom_fields");

            // This uses the new table name contact_crm_datas, so it only works after the
            // RenameTable step above has run.
            migrationBuilder.RenameIndex(
                name: "ix_contact_crm_data_id_tenant_code",
                table: "contact_crm_datas",
                newName: "ix_contact_crm_datas_id_tenant_code");

            migrationBuilder.RenameIndex(
                name: "ix_contact_crm_data_contact_id",
                table: "contact_crm_datas",
                newName: "ix_contact_crm_datas_contact_id");

            // Nullable with no default, so existing call records get null here.
            migrationBuilder.AddColumn<string>(
                name: "action_items",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "audit_events",
                table: "call_records",
                type: "jsonb",
                nullable: true);

            // A non-nullable column added to a table that already has rows needs a default. Every
            // existing call record gets the default value below.
            migrationBuilder.AddColumn<string>(
                name: "bookmarks",
                table: "call_records",
                type: "jsonb",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "call_events",
                table: "call_records",
                type: "jsonb",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "conference_call_events",
                table: "call_records",
                type: "jsonb",
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddPrimaryKey(
                name: "pk_contact_crm_datas",
                table: "contact_crm_datas",
                column: "id");

            // With cascade, deleting a contact also deletes its contact_crm_datas rows.
            migrationBuilder.AddForeignKey(
                name: "fk_contact_crm_datas_contacts_contact_id",
                table: "contact_crm_datas",
                column: "contact_id",
                principalTable: "contacts",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
