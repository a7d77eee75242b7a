/*
 * Changes the Postgres schema for call records, contact CRM data and custom field definitions, and
 * adds an activities table; Down undoes each Up step. Up first detaches contact_crm_datas from its
 * key constraints and drops five json columns from call_records. It then renames a table, its
 * indexes and one column, and adds nullable detail columns. Last, it recreates the primary key,
 * adds the activities table and five child tables, and adds the contact foreign keys. Down runs
 * the mirror sequence in roughly reverse order, and every step after a rename must use the new
 * table name.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class activity_callRecord_refs_customField : Migration
    {
        /// <summary>
        /// Steps run in the listed order, so each one sees the schema left by the ones before it;
        /// moving a step above the rename it depends on makes it address a table name that no
        /// longer exists.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The reverse of Down: the call record's json collections move into child tables,
            // contact_crm_datas gets its singular name back and the custom field definitions gain
            // their detail columns.
            migrationBuilder.DropForeignKey(
                name: "fk_contact_crm_datas_contacts_contact_id",
                table: "contact_crm_datas");

            // Both constraints are dropped here and re-added at the end under names built from
            // contact_crm_data, because Postgres keeps a constraint's old name when its table is
            // renamed.
            migrationBuilder.DropPrimaryKey(
                name: "pk_contact_crm_datas",
                table: "contact_crm_datas");

            // Dropping these columns discards their values; no step in Up copies them into the
            // child tables created further down, so existing entries are not carried over.
            migrationBuilder.DropColumn(
                name: "action_items",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "audit_events",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "bookmarks",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "call_events",
                table: "call_records");

            migrationBuilder.DropColumn(
                name: "conference_call_events",
                table: "call_records");

            // RenameTable keeps the rows, so existing CRM data survives under the singular name.
            migrationBuilder.RenameTable(
                name: "contact_crm_datas",
                newName: "contact_crm_data");

            // Postgres does not rename indexes along with their table. These renames name the
            // table by its new name, so they must stay after RenameTable.
            migrationBuilder.RenameIndex(
                name: "ix_contact_crm_datas_id_tenant_code",
                table: "contact_crm_data",
                newName: "ix_contact_crm_data_id_tenant_code");

            migrationBuilder.RenameIndex(
                name: "ix_contact_crm_datas_contact_id",
                table: "contact_crm_data",
                newName: "ix_contact_crm_data_contact_id");

            // A rename rather than a drop and add, so values stored under custom_fields stay in
            // place as pick_list_values.
            migrationBuilder.RenameColumn(
                name: "custom_fields",
                table: "custom_fields_definitions",
                newName: "pick_list_values");

            // Every added column is nullable and has no default, so existing definitions get NULL
            // in each and the statements succeed on a populated table.
            migrationBuilder.AddColumn<string>(
                name: "remote_id",
                table: "custom_fields_definitions",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "label",
                table: "custom_fields_definitions",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "dependant_with",
                table: "custom_fields_definitions",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "default_value",
                table: "custom_fields_definitions",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ordinal",
                table: "custom_fields_definitions",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "is_read_only",
                table: "custom_fields_definitions",
                type: "boolean",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "is_nullable",
                table: "custom_fields_definitions",
                type: "boolean",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "is_hidden",
                table: "custom_fields_definitions",
                type: "boolean",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "field_length",
                table: "custom_fields_definitions",
                type: "integer",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "field_decimal_length",
                table: "custom_fields_definitions",
                type: "integer",
                nullable: true);

            // Postgres rejects any custom_field_type value longer than 8 characters, so whatever
            // the application writes here must fit that limit.
            migrationBuilder.AddColumn<string>(
                name: "custom_field_type",
                table: "custom_fields_definitions",
                type: "character varying(8)",
                maxLength: 8,
                nullable: true);

            // Re-added on the same id column under the singular name; it succeeds only while ids
            // stay unique and non-null, which nothing above changes.
            migrationBuilder.AddPrimaryKey(
                name: "pk_contact_crm_data",
                table: "contact_crm_data",
                column: "id");

            // Apart from id, is_deleted is the only NOT NULL column, so inserts must supply it;
            // deleted_date_time can stay NULL. content_id carries no foreign key, so nothing
            // checks what it points at.
            migrationBuilder.CreateTable(
                name: "activities",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    activity_type = table.Column<int>(type: "integer", nullable: true),
                    content_id = table.Column<string>(type: "text", nullable: true),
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
                    table.PrimaryKey("pk_activities", x => x.id);
                });

            // A composite index led by id, so it serves lookups by id alone as well as by id
            // together with tenant_code.
            migrationBuilder.CreateIndex(
                name: "ix_activities_id_tenant_code",
                table: "activities",
                columns: new[] { "id", "tenant_code" });


            // Each child table holds one kind of call record entry; call_record_updated folds them
            // back into jsonb columns on call_records and drops the tables.
            foreach (var name in new[] { "call_record_action_items", "call_record_audit_events", "call_record_bookmarks", "call_record_conference_progress_events", "call_record_progress_events" })
            {
                // All five tables share one shape. A row's entry lives in data as jsonb, and
                // call_record_id ties it to its parent.
                migrationBuilder.CreateTable(
                    name: name,
                    columns: table => new
                    {
                        id = table.Column<string>(type: "text", nullable: false),
                        call_record_id = table.Column<string>(type: "text", nullable: false),
                        data = table.Column<string>(type: "jsonb", nullable: true),
                        tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true)
                    },
                    constraints: table =>
                    {
                        // Constraint names come from the table name: call_record_bookmarks gives
                        // pk_call_record_bookmarks and
                        // fk_call_record_bookmarks_call_records_call_record_id. Down drops these
                        // tables by the same literal names, so a rename here needs the same rename
                        // there.
                        table.PrimaryKey($"pk_{name}", x => x.id);
                        // Cascade makes deleting a call_records row also delete its entries in
                        // each child table. An entry can only be inserted with an existing call
                        // record id.
                        table.ForeignKey(
                            name: $"fk_{name}_call_records_call_record_id",
                            column: x => x.call_record_id,
                            principalTable: "call_records",
                            principalColumn: "id",
                            onDelete: ReferentialAction.Cascade);
                    });
            }

            // Postgres does not index a foreign key column by itself; this index serves joins on
            // contact_id and the key checks when a contact is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_call_records_contact_id",
                table: "call_records",
                column: "contact_id");

            // No onDelete is given, so EF Core uses NoAction: deleting a contact that call records
            // still reference fails. Adding the key also fails if any existing non-null contact_id
            // matches no contacts row.
            migrationBuilder.AddForeignKey(
                name: "fk_call_records_contacts_contact_id",
                table: "call_records",
                column: "contact_id",
                principalTable: "contacts",
                principalColumn: "id");

            // Unlike call records, CRM data rows are deleted together with their contact.
            migrationBuilder.AddForeignKey(
                name: "fk_contact_crm_data_contacts_contact_id",
                table: "contact_crm_data",
                column: "contact_id",
                principalTable: "contacts",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down removes the foreign keys Up added before it drops or renames the tables they
            // sit on; the CRM data key is recreated at the end under the plural name.
            migrationBuilder.DropForeignKey(
                name: "fk_call_records_contacts_contact_id",
                table: "call_records");

            migrationBuilder.DropForeignKey(
                name: "fk_contact_crm_data_contacts_contact_id",
                table: "contact_crm_data");

            migrationBuilder.DropTable(
                name: "activities");

            // Dropping these tables discards their entries; nothing copies them back into the
            // jsonb columns added below.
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

            // Dropped after the foreign key that used the column, leaving call_records without the
            // contact index Up created.
            migrationBuilder.DropIndex(
                name: "ix_call_records_contact_id",
                table: "call_records");

            // Removed before the rename and re-added below as pk_contact_crm_datas, so the
            // constraint name follows the table name again.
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

            // Turns the column back to its earlier name without touching its values.
            migrationBuilder.RenameColumn(
                name: "pick_list_values",
                table: "custom_fields_definitions",
                newName: "custom_fields");

            // These renames refer to contact_crm_datas, so they depend on the RenameTable above
            // having already run.
            migrationBuilder.RenameIndex(
                name: "ix_contact_crm_data_id_tenant_code",
                table: "contact_crm_datas",
                newName: "ix_contact_crm_datas_id_tenant_code");

            migrationBuilder.RenameIndex(
                name: "ix_contact_crm_data_contact_id",
                table: "contact_crm_datas",
                newName: "ix_contact_crm_datas_contact_id");

            // Nullable jsonb, so existing call_records rows get NULL here.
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

            // These three are NOT NULL, so Postgres fills existing rows from the given default
            // when each column is added.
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

            // Recreated with Cascade, the same delete rule Up gives the singular table.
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
