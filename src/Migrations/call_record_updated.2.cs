using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230919105132_call_record_updated")]
    public partial class call_record_updated : Migration
    {
    }
}
