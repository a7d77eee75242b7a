using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230802072155_email_sms")]
    public partial class email_sms : Migration
    {
    }
}
