using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NpgsqlTypes;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
	/// <inheritdoc />
	[DbContext(typeof(CyvitixDbContext))]
	[Migration("20231123073218_analytical-models")]
	public partial class analyticalmodels : Migration
	{
	}
}
