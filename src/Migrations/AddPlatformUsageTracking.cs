using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

[DbContext(typeof(CyvitixDbContext))]
[Migration("20260707131132_AddPlatformUsageTracking")]
public partial class AddPlatformUsageTracking : Migration
{
}
