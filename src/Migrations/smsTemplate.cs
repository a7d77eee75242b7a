using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <inheritdoc />
[DbContext(typeof(CyvitixDbContext))]
[Migration("20230726060144_smsTemplate")]
public partial class smsTemplate : Migration
{
    /// <summary>
    /// Creates sms_templates.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.CreateTable(
            name: "sms_templates",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false),
                title = table.Column<string>(type: "text", nullable: true),
                body = table.Column<string>(type: "text", nullable: true),
                plain_body_text = table.Column<string>(type: "text", nullable: true),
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
                table.PrimaryKey("pk_sms_templates", x => x.id);
            });

        migrationBuilder.CreateIndex(
            name: "ix_sms_templates_id_tenant_code",
            table: "sms_templates",
            columns: new[] { "id", "tenant_code" });
    }

}
