/*
 * Drops the unique index on contacts.remote_id when applied and recreates it on rollback. Entity
 * Framework Core calls Up when migrating forward and Down when reverting.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres.Models;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <summary>
/// Database migration for contact remote id becoming nullable.
/// </summary>
[DbContext(typeof(CyvitixDbContext))]
[Migration("20240206120049_ContactRemoteId_Nullable")]
public class ContactRemoteId_Nullable : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Without this index, several contacts may share one remote_id value. The column
        // definition itself is not altered here.
        migrationBuilder.DropIndex(
            name: "ix_contacts_remote_id",
            table: "contacts");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // This rollback fails if duplicate remote_id values were stored after the index was
        // dropped.
        migrationBuilder.CreateIndex(
            name: "ix_contacts_remote_id",
            table: "contacts",
            column: "remote_id",
            unique: true);
    }
}
