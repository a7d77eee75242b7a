using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230922100000_call_interface")]
    public partial class call_interface : Migration
    {
        /// <summary>
        /// Adds the callee of a call record: the id and type of the user, team, contact or account
        /// that the call reached.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "callee_id",
                table: "call_records",
                type: "text",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "callee_type",
                table: "call_records",
                type: "character varying(55)",
                maxLength: 55,
                nullable: true);
        }
    }
}
