/*
 * Entity Framework Core migration that adds a nullable text column creator_id to the call_list
 * table on Up and removes it again on Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230925124539_callList_CreatorId")]
    public partial class callList_CreatorId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, rows already in call_list get null and need no
            // default value.
            migrationBuilder.AddColumn<string>(
                name: "creator_id",
                table: "call_list",
                type: "text",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any creator ids stored since Up ran.
            migrationBuilder.DropColumn(
                name: "creator_id",
                table: "call_list");
        }
    }
}
