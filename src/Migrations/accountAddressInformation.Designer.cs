using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class accountAddressInformation : Migration
    {
        /// <summary>
        /// EF Core creates migrations through reflection, so a public parameterless constructor
        /// must stay available.
        /// </summary>
        public accountAddressInformation()
        {
        }
    }
}
