#nullable enable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class added_externalRecordId_for_Bookmarks : Migration
    {
        #region Constructors ///////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Parameterless constructor is required so EF Core tooling can instantiate this migration
        /// by reflection when applying or listing migrations.
        /// </summary>
        public added_externalRecordId_for_Bookmarks()
        {
        }

        #endregion
    }
}
