using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.Json;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20250710053130_AddedTeamDiversionColoum-and-Order-Coloum-TeamSubModule-Table")]
    public partial class AddedTeamDiversionColoumandOrderColoumTeamSubModuleTable : Migration
    {
    }
}
