#pragma warning disable 1591

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    using Microsoft.EntityFrameworkCore.Migrations;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using CYVITIX.Service.Datastore.Postgres;
    using NpgsqlTypes;

    /// <inheritdoc />
    public partial class clientConfiguration : Migration
    {
    }
}
