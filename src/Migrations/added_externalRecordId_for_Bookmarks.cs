#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260408081417_added_externalRecordId_for_Bookmarks")]
    public partial class added_externalRecordId_for_Bookmarks : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Required and capped at 500 characters, as the bookmark event declares it; existing
            // bookmark_events rows get the empty string until a value is written.
            migrationBuilder.AddColumn<string>(
                name: "external_record_id",
                table: "bookmark_events",
                type: "character varying(500)",
                maxLength: 500,
                nullable: false,
                defaultValue: "");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Name and table must match Up exactly; dropping the column discards every stored
            // external record id, so rolling back loses that data.
            migrationBuilder.DropColumn(
                name: "external_record_id",
                table: "bookmark_events");
        }
    }
}
