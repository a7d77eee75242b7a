using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class AddDailyCallDistributionUsage : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the table and every daily call distribution usage row in it; the
            // data is not kept anywhere.
            migrationBuilder.DropTable(
                name: "daily_call_distribution_usages");
        }
    }
}
