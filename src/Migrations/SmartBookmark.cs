using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20250320115316_SmartBookmark")]
    public partial class SmartBookmark : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable so rows already in bookmark_templates stay valid without a default; jsonb
            // stores parsed JSON, so PostgreSQL rejects malformed text written here.
            migrationBuilder.AddColumn<string>(
                name: "additional_setting",
                table: "bookmark_templates",
                type: "jsonb",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored additional_setting value; rolling back
            // loses that data.
            migrationBuilder.DropColumn(
                name: "additional_setting",
                table: "bookmark_templates");
        }
    }
}
