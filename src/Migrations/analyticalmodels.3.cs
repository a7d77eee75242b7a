#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class analyticalmodels : Migration
    {
    }
}
