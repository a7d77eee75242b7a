/*
 * Recreates the unique index on contacts.remote_id, reversing ContactRemoteId_Nullable: this Up
 * matches that migration's Down, and this Down matches its Up.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres.Models;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <summary>
/// Database migration for contact remote id becoming unique again.
/// </summary>
[DbContext(typeof(CyvitixDbContext))]
[Migration("20240207110132_ContactRemoteId_Unique")]
public partial class ContactRemoteId_Unique : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Creating the index fails if contacts already holds duplicate non-null remote_id values,
        // so those rows must be resolved first. PostgreSQL treats nulls as distinct here, so many
        // null remote_ids still pass.
        migrationBuilder.CreateIndex(
            name: "ix_contacts_remote_id",
            table: "contacts",
            column: "remote_id",
            unique: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Reverting removes the uniqueness constraint, so duplicate remote_id values are accepted
        // again.
        migrationBuilder.DropIndex(
            name: "ix_contacts_remote_id",
            table: "contacts");
    }
}
