using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <inheritdoc />
[DbContext(typeof(CyvitixDbContext))]
[Migration("20230927100000_callRecord_phoneUserName")]
public partial class callRecord_phoneUserName : Migration
{
    /// <summary>
    /// Adds the name of the phone user of a call record.
    /// </summary>
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.AddColumn<string>(
            name: "user_name",
            table: "call_records",
            type: "text",
            nullable: true);
    }

}
