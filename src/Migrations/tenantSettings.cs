using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230726063425_tenantSettings")]
    public partial class tenantSettings : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every setting column is nullable, so null means "not set" and must be told apart
            // from false or 0 when read. Only id and is_deleted must always hold a value;
            // is_deleted has no default, so soft deletion relies on writers always setting it. The
            // jsonb columns map to string, so PostgreSQL rejects any insert whose text is
            // not valid JSON. created_by and modified_by are capped at 55 characters, and longer
            // values fail rather than being cut short. With Npgsql, the timestamp with time zone
            // columns expect UTC DateTime values on write.
            migrationBuilder.CreateTable(
                name: "tenant_settings",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    drame_rix_product_name = table.Column<string>(type: "text", nullable: true),
                    sms_header = table.Column<string>(type: "text", nullable: true),
                    crm_fallback_user_id = table.Column<string>(type: "text", nullable: true),
                    upload_call_record = table.Column<bool>(type: "boolean", nullable: true),
                    upload_un_answered_call_record = table.Column<bool>(type: "boolean", nullable: true),
                    create_activity_record = table.Column<bool>(type: "boolean", nullable: true),
                    record_all_calls = table.Column<bool>(type: "boolean", nullable: true),
                    transcribe_all_calls = table.Column<bool>(type: "boolean", nullable: true),
                    provide_contact_schedule_with_contact = table.Column<bool>(type: "boolean", nullable: true),
                    enable_voicemail = table.Column<bool>(type: "boolean", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    crm_info = table.Column<string>(type: "jsonb", nullable: true),
                    user_statuses = table.Column<string>(type: "jsonb", nullable: true),
                    business_hours = table.Column<string>(type: "jsonb", nullable: true),
                    voicemails = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    // The id column has no value-generation annotation, so every insert must
                    // supply id itself; a repeated id fails the insert on this key.
                    table.PrimaryKey("pk_tenant_settings", x => x.id);
                });

            // Not unique. Because id alone is already the primary key, pairs stay distinct anyway,
            // and nothing here stops two rows sharing one tenant_code. id leads the key, so this
            // index serves filters on id, or on id together with tenant_code.
            migrationBuilder.CreateIndex(
                name: "ix_tenant_settings_id_tenant_code",
                table: "tenant_settings",
                columns: new[] { "id", "tenant_code" });
        }
    }
}
