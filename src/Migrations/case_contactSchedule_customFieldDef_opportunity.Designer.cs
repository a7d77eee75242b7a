using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;
#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class case_contactSchedule_customFieldDef_opportunity : Migration
    {
    }
}
