using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20250114062311_connexcsToTenant")]
    public partial class connexcsToTenant : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "voip_details",
                table: "clients",
                type: "jsonb",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "sip_info",
                table: "clients",
                type: "jsonb",
                nullable: true);
        }

    }
}
