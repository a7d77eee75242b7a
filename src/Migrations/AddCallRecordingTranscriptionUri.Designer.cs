using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20261014120000_AddCallRecordingTranscriptionUri")]
    public partial class AddCallRecordingTranscriptionUri : Migration
    {
        public AddCallRecordingTranscriptionUri()
        {
        }
    }
}
