using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230926063422_callList_creatorName")]
    public partial class callList_creatorName : Migration
    {
    }
}
