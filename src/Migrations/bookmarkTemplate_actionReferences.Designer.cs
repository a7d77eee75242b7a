#nullable disable

using CYVITIX.Service.Datastore.Postgres;
using Microsoft.EntityFrameworkCore.Migrations;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

public partial class bookmarkTemplate_actionReferences : Migration
{
}
