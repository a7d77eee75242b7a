using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace CYVITIX.Service.Datastore.Postgres.Migrations;

public partial class AddCallRecordsTenantDateIndex : Migration
{
    /// <summary>
    /// EF Core instantiates migrations via this parameterless constructor; it must stay public.
    /// </summary>
    public AddCallRecordsTenantDateIndex()
    {
    }
}
