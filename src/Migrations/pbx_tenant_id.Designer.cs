#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using CYVITIX.Service.Datastore.Postgres;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

public partial class pbx_tenant_id : Migration
{
}
