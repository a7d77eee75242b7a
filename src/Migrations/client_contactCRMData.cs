namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <inheritdoc />
    public partial class client_contactCRMData : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down reverses this migration by dropping both tables; their rows are lost, not
            // restored.
            migrationBuilder.DropTable(
                name: "clients");

            // Dropped after clients, so no foreign key from this table may depend on clients.
            migrationBuilder.DropTable(
                name: "contact_crm_data");
        }
    }
}
