#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20250724062723_NextStepQuestionTableAdded")]
    public partial class NextStepQuestionTableAdded : Migration
    {
    }
}
