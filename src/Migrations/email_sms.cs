using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;
public partial class email_sms : Migration
{
    /// <summary>
    /// Rolls back this migration by dropping the email and SMS record tables, deleting every row
    /// they hold.
    /// </summary>
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(
            name: "email_records");

        // No shown foreign key links the two tables, so drop order here carries no dependency.
        migrationBuilder.DropTable(
            name: "sms_records");
    }
}
