using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20240220095225_callFlow_newColumn")]
    public partial class callFlow_newColumn : Migration
    {
        /// <summary>
        /// Adds call_records.call_events again, beside call_flow that update_callFlow renamed it
        /// to.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AddColumn<string>(
                name: "call_events",
                table: "call_records",
                type: "jsonb",
                nullable: true);
        }

    }
}
