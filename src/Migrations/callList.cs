using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres.Migrations;
using CYVITIX.Service.Datastore.Postgres.Migrations.DataContext;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230727064739_callList")]
    public partial class callList : Migration
    {
    }
}
