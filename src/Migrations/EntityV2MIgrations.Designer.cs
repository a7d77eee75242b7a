namespace CYVITIX.Service.Datastore.Postgres.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;

[DbContext(typeof(CyvitixDbContext))]
[Migration("20260210084926_EntityV2MIgrations")]
public partial class EntityV2MIgrations : Migration
{
}
