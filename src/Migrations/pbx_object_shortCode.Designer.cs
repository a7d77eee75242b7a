#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class pbx_object_shortCode : Migration
    {
        /// <summary>
        /// Empty constructor; the Up/Down schema steps and the model snapshot live in other parts
        /// of this partial class, tied in by the DbContext and Migration attributes.
        /// </summary>
        public pbx_object_shortCode()
        {
        }
    }
}
