/*
 * An Entity Framework Core migration for PostgreSQL that creates the sharing_requests table with a
 * primary key on id and a composite index on id and tenant_code, and removes the table again on
 * rollback. Up and Down are run by the migrations tooling, which records the migration id in the
 * attribute above so that each runs once per database.
 */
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
        /// Creates sharing_requests.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only id and is_deleted are declared NOT NULL, so inserts must supply both. The
            // access_info and bookmarks columns are mapped as strings but stored as jsonb, so
            // PostgreSQL rejects text that is not valid JSON. tenant_code, created_by and
            // modified_by reject values longer than 55 characters.
            migrationBuilder.CreateTable(
                name: "sharing_requests",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    call_record_id = table.Column<string>(type: "text", nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    url = table.Column<string>(type: "text", nullable: true),
                    expiry_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    access_info = table.Column<string>(type: "jsonb", nullable: true),
                    bookmarks = table.Column<string>(type: "jsonb", nullable: true),
                    is_public = table.Column<bool>(type: "boolean", nullable: true),
                    password = table.Column<string>(type: "text", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // The key makes id unique and non-null, and any text value is accepted.
                    table.PrimaryKey("pk_sharing_requests", x => x.id);
                });

            // With id as the leading column, this index can serve queries that filter on id alone
            // or on id and tenant_code together.
            migrationBuilder.CreateIndex(
                name: "ix_sharing_requests_id_tenant_code",
                table: "sharing_requests",
                columns: new[] { "id", "tenant_code" });
        }


        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // PostgreSQL drops the table's key and index along with it, so no separate DropIndex
            // is needed. All stored rows are lost.
            migrationBuilder.DropTable(
                name: "sharing_requests");

        }
    }
}
