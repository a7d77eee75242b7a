#nullable disable

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

public partial class callRecord_duration : Migration
{
    /// <summary>
    /// EF Core tooling creates migrations by reflection, so this parameterless constructor must
    /// stay public.
    /// </summary>
    public callRecord_duration()
    {
    }
}
