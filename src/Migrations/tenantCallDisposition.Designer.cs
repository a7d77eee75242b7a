namespace CYVITIX.Service.Datastore.Postgres.Migrations;

using global::CYVITIX.Service.Datastore.Postgres;
using global::CYVITIX.Service.Datastore.Postgres.Migrations;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

public partial class tenantCallDisposition : Migration
{
}
