using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.Models.BatchJob;
using CYVITIX.Service.Datastore.Postgres.Models.EmailTemplate;
using CYVITIX.Service.Datastore.Postgres.Models.Network;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230724130756_emailTemplate")]
    public partial class emailTemplate : Migration
    {
    }
}
