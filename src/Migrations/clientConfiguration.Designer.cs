using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

[DbContext(typeof(CyvitixDbContext))]
[Migration("20230728090055_clientConfiguration")]
public partial class clientConfiguration: Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.CreateTable(
            name: "client_configuration",
            columns: table => new
            {
                id = table.Column<string>(type: "text", nullable: false),
                active = table.Column<bool>(type: "boolean", nullable: true),
                api_tax_url = table.Column<string>(type: "text", nullable: true),
                company_name = table.Column<string>(type: "text", nullable: true),
                other_attributes = table.Column<string>(type: "jsonb", nullable: true),
                download_url_transcoder_ok = table.Column<bool>(type: "boolean", nullable: true),
                commercial_name = table.Column<string>(type: "text", nullable: true),
                token_name = table.Column<string>(type: "text", nullable: true),
                token = table.Column<string>(type: "text", nullable: true),
                download_url_provider_ok = table.Column<bool>(type: "boolean", nullable: true),
                need_standardization = table.Column<bool>(type: "boolean", nullable: true),
                data_dictionary = table.Column<string>(type: "jsonb", nullable: true),
                need_data_simulation = table.Column<bool>(type: "boolean", nullable: true),
                need_batch_simulation = table.Column<bool>(type: "boolean", nullable: true),
                mail_config = table.Column<bool>(type: "boolean", nullable: true),
                transcoded_columns = table.Column<string>(type: "jsonb", nullable: true),
                standardization_columns = table.Column<string>(type: "jsonb", nullable: true),
                text_column = table.Column<string>(type: "text", nullable: true),
                payment_process_two_branch = table.Column<bool>(type: "boolean", nullable: true),
                template = table.Column<string>(type: "text", nullable: true),
                is_standardized = table.Column<bool>(type: "boolean", nullable: true),
                is_money = table.Column<bool>(type: "boolean", nullable: true),
                standardization_data_analysis = table.Column<string>(type: "jsonb", nullable: true),
                is_frontend_filter = table.Column<bool>(type: "boolean", nullable: true),
                payment_process_two_branch_day = table.Column<int>(type: "integer", nullable: true),
                following_column = table.Column<int>(type: "integer", nullable: true),
                group_by_column = table.Column<int>(type: "integer", nullable: true),
                metric_column = table.Column<int>(type: "integer", nullable: true),
                coste = table.Column<int>(type: "integer", nullable: true),
                externalplatform = table.Column<string>(type: "text", nullable: true),
                start_campaign = table.Column<int>(type: "integer", nullable: false),
                manual_analysis = table.Column<bool>(type: "boolean", nullable: true),
                logs_retention = table.Column<int>(type: "integer", nullable: true),
                updated_nui = table.Column<int>(type: "integer", nullable: true),
                alert_system = table.Column<bool>(type: "boolean", nullable: true),
                download_urls = table.Column<string>(type: "jsonb", nullable: true),
                filter_dashboard = table.Column<bool>(type: "boolean", nullable: true),
                items = table.Column<string>(type: "jsonb", nullable: true),
                database_profiling = table.Column<bool>(type: "boolean", nullable: true),
                signature = table.Column<string>(type: "text", nullable: true),
                external_sms_url = table.Column<string>(type: "text", nullable: true),
                dispatch_transcodification = table.Column<string>(type: "jsonb", nullable: true),
                callback_url = table.Column<string>(type: "jsonb", nullable: true),
                tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                deleted = table.Column<bool>(type: "boolean", nullable: false),
                deleted_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("pk_client_configuration", x => x.id);
            });

        migrationBuilder.CreateIndex(
            name: "ix_client_configuration_id_tenant_code",
            table: "client_configuration",
            columns: new[] { "id", "tenant_code" });
    }
}
