using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <inheritdoc />
[DbContext(typeof(CyvitixDbContext))]
[Migration("20260521130000_AddHourlyTenantUsage")]
public partial class AddHourlyTenantUsage : Migration
{
}
