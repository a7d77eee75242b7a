/*
 * Swaps the unique index on party_phones between (tenant_code, phone_e164) and (created_by,
 * phone_e164), with Up and Down each reversing the other.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <inheritdoc />
[DbContext(typeof(CyvitixDbContext))]
[Migration("20260304204628_RelaxPartyPhoneUniqueIndexToIncludeCreatedBy")]
public partial class RelaxPartyPhoneUniqueIndexToIncludeCreatedBy : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropIndex(
                "ix_party_phones_tenant_code_phone_e164",
                "party_phones");

        // From here on, a phone_e164 value may repeat within one tenant_code as long as created_by
        // differs.
        migrationBuilder.CreateIndex(
                "ix_party_phones_created_by_phone_e164",
                "party_phones",
                new[] { "created_by", "phone_e164" },
                unique: true);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down undoes Up, dropping the index that Up created.
        migrationBuilder.DropIndex(
                "ix_party_phones_created_by_phone_e164",
                "party_phones");

        // Creating this unique index fails if existing rows share tenant_code and phone_e164.
        migrationBuilder.CreateIndex(
                "ix_party_phones_tenant_code_phone_e164",
                "party_phones",
                new[] { "tenant_code", "phone_e164" },
                unique: true);
    }
}
