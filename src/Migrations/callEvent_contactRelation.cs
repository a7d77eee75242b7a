/*
 * Links call_events.contact_id to contacts.id as an EF Core migration. Up indexes the column and
 * then adds the foreign key; Down removes both in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230828093316_callEvent_contactRelation")]
    public partial class callEvent_contactRelation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The index serves lookups of call events by contact and checks made through the
            // foreign key.
            migrationBuilder.CreateIndex(
                name: "ix_call_events_contact_id",
                table: "call_events",
                column: "contact_id");

            // No onDelete is given, so the default no-action rule blocks deleting a contact that
            // call events still reference.
            migrationBuilder.AddForeignKey(
                name: "fk_call_events_contacts_contact_id",
                table: "call_events",
                column: "contact_id",
                principalTable: "contacts",
                principalColumn: "id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key is dropped first, undoing Up in reverse order.
            migrationBuilder.DropForeignKey(
                name: "fk_call_events_contacts_contact_id",
                table: "call_events");

            migrationBuilder.DropIndex(
                name: "ix_call_events_contact_id",
                table: "call_events");
        }
    }
}
