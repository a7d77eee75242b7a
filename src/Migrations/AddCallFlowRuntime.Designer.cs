using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20261029120000_AddCallFlowRuntime")]
    public partial class AddCallFlowRuntime : Migration
    {
        /// <summary>
        /// EF Core creates migrations through a public parameterless constructor, so this must stay
        /// accessible and take no arguments.
        /// </summary>
        public AddCallFlowRuntime()
        {
        }
    }
}
