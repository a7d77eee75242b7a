/*
 * An Entity Framework Core migration for PostgreSQL that adds two tables, clients and
 * contact_crm_data, along with their keys and indexes. Up builds clients and its index first, then
 * contact_crm_data with its foreign key and two indexes. Down drops both tables. The contacts
 * table must already exist with an id column when Up runs, because contact_crm_data references it.
 * Every jsonb column is mapped to a string, so the JSON is read and written as text.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230729100000_client_contactCRMData")]
    public partial class client_contactCRMData : Migration
    {
        /// <summary>
        /// Creates clients and contact_crm_data.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Five columns are NOT NULL: id, client_type, email_provider, is_deleted and
            // ru_percentage_allowed_for_trickle_db_operations. None of them gets a database
            // default here, so an insert must supply a value for each. client_type and
            // email_provider accept at most 8 characters, and tenant_code at most 55.
            migrationBuilder.CreateTable(
                name: "clients",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    application_url = table.Column<string>(type: "text", nullable: true),
                    client_type = table.Column<string>(type: "character varying(8)", maxLength: 8, nullable: false),
                    crm_details = table.Column<string>(type: "jsonb", nullable: true),
                    license_info = table.Column<string>(type: "jsonb", nullable: true),
                    product_licenses = table.Column<string>(type: "jsonb", nullable: true),
                    email_provider = table.Column<string>(type: "character varying(8)", maxLength: 8, nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    storage_details = table.Column<string>(type: "jsonb", nullable: true),
                    cost_markups_in_dollar = table.Column<string>(type: "jsonb", nullable: true),
                    exchange_rates = table.Column<string>(type: "jsonb", nullable: true),
                    ru_percentage_allowed_for_trickle_db_operations = table.Column<double>(type: "double precision", nullable: false)
                },
                constraints: table =>
                {
                    // Keying on id makes each client id unique and non-null.
                    table.PrimaryKey("pk_clients", x => x.id);
                });

            // This index is not declared unique. Because id alone is already the key, each (id,
            // tenant_code) pair is still distinct in practice. Rows whose tenant_code is null are
            // indexed too.
            migrationBuilder.CreateIndex(
                name: "ix_clients_id_tenant_code",
                table: "clients",
                columns: new[] { "id", "tenant_code" });

            // campaign_ids, opportunity_ids and case_ids are nullable jsonb columns stored as
            // strings. The database does not check what the JSON inside them holds.
            migrationBuilder.CreateTable(
                name: "contact_crm_data",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    contact_id = table.Column<string>(type: "text", nullable: false),
                    campaign_ids = table.Column<string>(type: "jsonb", nullable: true),
                    opportunity_ids = table.Column<string>(type: "jsonb", nullable: true),
                    case_ids = table.Column<string>(type: "jsonb", nullable: true),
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
                    // The primary key is id, not contact_id, so one contact can have several rows
                    // in this table.
                    table.PrimaryKey("pk_contact_crm_data", x => x.id);
                    // contact_id is NOT NULL, so every row must point at an existing contacts.id.
                    // Deleting a contact also deletes its rows here because of the cascade.
                    table.ForeignKey(
                        name: "fk_contact_crm_data_contacts_contact_id",
                        column: x => x.contact_id,
                        principalTable: "contacts",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // PostgreSQL does not index foreign-key columns on its own. This index serves lookups
            // by contact and the cascade check when a contact is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_contact_crm_data_contact_id",
                table: "contact_crm_data",
                column: "contact_id");

            // This mirrors the (id, tenant_code) index on clients and is likewise not unique.
            migrationBuilder.CreateIndex(
                name: "ix_contact_crm_data_id_tenant_code",
                table: "contact_crm_data",
                columns: new[] { "id", "tenant_code" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // No foreign key links clients to contact_crm_data, so the two drops can run in either
            // order. Dropping a table removes its data and indexes as well.
            migrationBuilder.DropTable(
                name: "clients");

            // This drop removes the foreign key and both indexes with the table. The contacts
            // table itself is left as it is.
            migrationBuilder.DropTable(
                name: "contact_crm_data");
        }
    }
}
