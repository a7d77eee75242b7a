/*
 * Adds a nullable text column of at most 64 characters, pbx_ring_group_id, to the teams table when
 * the migration is applied, and drops it again when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable
namespace CYVITIX.Service.Datastore.Postgres.Migrations {
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260716074842_pbx_objects_mapping")]
    public partial class pbx_objects_mapping : Migration {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder) {
            // Being nullable, the column can be added to a table with existing rows, which get
            // NULL.
            migrationBuilder.AddColumn<string>(
                name: "pbx_ring_group_id",
                table: "teams",
                type: "character varying(64)",
                maxLength: 64,
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder) {
            // Dropping the column discards every value stored in it.
            migrationBuilder.DropColumn(
                name: "pbx_ring_group_id",
                table: "teams");
        }
    }
}
