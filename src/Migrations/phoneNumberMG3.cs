using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20240604121759_phoneNumberMG3")]
    public partial class phoneNumberMG3 : Migration
    {
        /// <summary>
        /// Adds the allocation columns of a tenant phone number.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "allocation_type",
                table: "tenant_phone_numbers",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "is_used",
                table: "tenant_phone_numbers",
                type: "boolean",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "used_by_type",
                table: "tenant_phone_numbers",
                type: "character varying(55)",
                maxLength: 55,
                nullable: false,
                defaultValue: "");

            migrationBuilder.AddColumn<string>(
                name: "used_by_id",
                table: "tenant_phone_numbers",
                type: "text",
                nullable: true);
        }

    }
}
