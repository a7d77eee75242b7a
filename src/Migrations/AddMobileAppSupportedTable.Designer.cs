using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#region


#endregion

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20251204190356_AddMobileAppSupportedTable")]
    public partial class AddMobileAppSupportedTable : Migration
    {
    }
}
