using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20260827090630_AddTranscriptChunks")]
    public partial class AddTranscriptChunks : Migration
    {
        /// <summary>
        /// Migration tooling creates this class through its public parameterless constructor, so
        /// keep it argument-free.
        /// </summary>
        public AddTranscriptChunks()
        {
        }
    }
}
