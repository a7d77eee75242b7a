using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

/// <inheritdoc />
[DbContext(typeof(CyvitixDbContext))]
[Migration("20230801112535_account_IndustryLogo_remove")]
public partial class account_IndustryLogo_remove : Migration
{
}
