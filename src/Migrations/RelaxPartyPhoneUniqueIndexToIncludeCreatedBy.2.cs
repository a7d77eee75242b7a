using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres.Contexts;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260304204628_RelaxPartyPhoneUniqueIndexToIncludeCreatedBy")]
    public partial class RelaxPartyPhoneUniqueIndexToIncludeCreatedBy : Migration
    {
    }
}
