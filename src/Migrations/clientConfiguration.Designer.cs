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
                allowed_scopes = table.Column<string>(type: "jsonb", nullable: true),
                redirect_uris = table.Column<string>(type: "jsonb", nullable: true),
                post_logout_redirect_uris = table.Column<string>(type: "jsonb", nullable: true),
                allowed_cors_origins = table.Column<string>(type: "jsonb", nullable: true),
                allowed_grant_types = table.Column<string>(type: "jsonb", nullable: true),
                claims = table.Column<string>(type: "jsonb", nullable: true),
                enabled = table.Column<bool>(type: "boolean", nullable: true),
                client_id = table.Column<string>(type: "text", nullable: true),
                protocol_type = table.Column<string>(type: "text", nullable: true),
                require_client_secret = table.Column<bool>(type: "boolean", nullable: true),
                client_name = table.Column<string>(type: "text", nullable: true),
                client_uri = table.Column<string>(type: "text", nullable: true),
                logo_uri = table.Column<string>(type: "text", nullable: true),
                require_consent = table.Column<bool>(type: "boolean", nullable: true),
                allow_remember_consent = table.Column<bool>(type: "boolean", nullable: true),
                require_pkce = table.Column<bool>(type: "boolean", nullable: true),
                allow_plain_text_pkce = table.Column<bool>(type: "boolean", nullable: true),
                allow_access_tokens_via_browser = table.Column<bool>(type: "boolean", nullable: true),
                front_channel_logout_uri = table.Column<string>(type: "text", nullable: true),
                front_channel_logout_session_required = table.Column<bool>(type: "boolean", nullable: true),
                back_channel_logout_uri = table.Column<string>(type: "text", nullable: true),
                back_channel_logout_session_required = table.Column<bool>(type: "boolean", nullable: true),
                allow_offline_access = table.Column<bool>(type: "boolean", nullable: true),
                always_include_user_claims_in_id_token = table.Column<bool>(type: "boolean", nullable: true),
                identity_token_lifetime = table.Column<int>(type: "integer", nullable: true),
                access_token_lifetime = table.Column<int>(type: "integer", nullable: true),
                authorization_code_lifetime = table.Column<int>(type: "integer", nullable: true),
                absolute_refresh_token_lifetime = table.Column<int>(type: "integer", nullable: true),
                sliding_refresh_token_lifetime = table.Column<int>(type: "integer", nullable: true),
                consent_lifetime = table.Column<string>(type: "text", nullable: true),
                refresh_token_usage = table.Column<int>(type: "integer", nullable: false),
                update_access_token_claims_on_refresh = table.Column<bool>(type: "boolean", nullable: true),
                refresh_token_expiration = table.Column<int>(type: "integer", nullable: true),
                access_token_type = table.Column<int>(type: "integer", nullable: true),
                enable_local_login = table.Column<bool>(type: "boolean", nullable: true),
                include_jwt_id = table.Column<bool>(type: "boolean", nullable: true),
                always_send_client_claims = table.Column<bool>(type: "boolean", nullable: true),
                client_claims_prefix = table.Column<string>(type: "text", nullable: true),
                pair_wise_subject_salt = table.Column<string>(type: "text", nullable: true),
                identity_provider_restrictions = table.Column<string>(type: "jsonb", nullable: true),
                client_secrets = table.Column<string>(type: "jsonb", nullable: true),
                properties = table.Column<string>(type: "jsonb", nullable: true),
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
                table.PrimaryKey("pk_client_configuration", x => x.id);
            });

        migrationBuilder.CreateIndex(
            name: "ix_client_configuration_id_tenant_code",
            table: "client_configuration",
            columns: new[] { "id", "tenant_code" });
    }
}
