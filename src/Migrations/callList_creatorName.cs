/*
 * Adds an optional creator_name text column to the call_list table, and Down removes it to roll
 * back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230926063422_callList_creatorName")]
    public partial class callList_creatorName : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing call_list rows stay valid without a default and read as null
            // after upgrade.
            migrationBuilder.AddColumn<string>(
                name: "creator_name",
                table: "call_list",
                type: "text",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every stored creator name, and running Up again brings back
            // only empty values.
            migrationBuilder.DropColumn(
                name: "creator_name",
                table: "call_list");
        }
    }
}
