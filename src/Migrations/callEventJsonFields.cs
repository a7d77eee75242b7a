/*
 * Declares an Entity Framework Core migration type whose constructor does no work.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class callEventJsonFields : Migration
    {
        /// <summary>
        /// EF Core creates migrations by reflection, so the constructor must stay public and
        /// parameterless.
        /// </summary>
        public callEventJsonFields()
        {
        }
    }
}
