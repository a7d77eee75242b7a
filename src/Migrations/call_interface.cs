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
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Placeholder
        }

    }
}
