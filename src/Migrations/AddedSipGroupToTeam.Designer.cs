using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20250120064544_AddedSipGroupToTeam")]
    public partial class AddedSipGroupToTeam : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The SIP group column this added is not part of the team model any more, so on a 
            // new database it adds nothing.
        }

    }
}
