using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddCallFlowHolidayNodeKey : Migration
    {
    }
}
