using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260203101532_PBX-mapping")]
    public partial class PBXmapping : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "pbx_user_details",
                table: "users",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "pbx_details",
                table: "tenant_settings",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "pbx_sync_info",
                table: "tenant_phone_numbers",
                type: "jsonb",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "pbx_user_details",
                table: "users");

            migrationBuilder.DropColumn(
                name: "pbx_details",
                table: "tenant_settings");

            migrationBuilder.DropColumn(
                name: "pbx_sync_info",
                table: "tenant_phone_numbers");
        }
    }
}
