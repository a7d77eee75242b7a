using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230817100920_sharingRequest")]
    public partial class sharingRequest : Migration
    {

        /// <summary>
        /// Reverses this migration's Up step; EF Core runs it when the database is rolled back past
        /// this migration.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table deletes every stored sharing request along with it.
            migrationBuilder.DropTable(
                name: "sharing_requests");

        }
    }
}
