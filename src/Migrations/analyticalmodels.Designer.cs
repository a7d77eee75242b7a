using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NpgsqlTypes;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
	/// <inheritdoc />
	public partial class analyticalmodels : Migration
	{
	}
}
