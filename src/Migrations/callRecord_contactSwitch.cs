/*
 * Adds a nullable jsonb column, contacts_switch, to call_records when applied and drops it on
 * rollback.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230828080741_callRecord_contactSwitch")]
    public partial class callRecord_contactSwitch : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Being nullable, the column needs no default, so existing rows get null.
            migrationBuilder.AddColumn<string>(
            name: "contacts_switch",
            table: "call_records",
            type: "jsonb",
            nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes the column and every value stored in it.
            migrationBuilder.DropColumn(
            name: "contacts_switch",
            table: "call_records");
        }
    }
}
