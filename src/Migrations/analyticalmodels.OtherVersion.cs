/*
 * Defines an Entity Framework Core migration that creates two PostgreSQL tables when applied and
 * drops them when reverted. Up builds data_sources, whose ten columns all hold non-nullable text
 * arrays, and user_statuses, keyed by an id and tenant code pair. Down removes both tables by
 * name.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20231123073218_analytical-models")]
    public partial class analyticalmodels : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
           
            // The constraints callback is empty, so data_sources gets no primary key. Each column
            // maps a List of strings to a Postgres text[] and rejects null, so every row needs an
            // array in every column, though an empty array is accepted.
            migrationBuilder.CreateTable(
                name: "data_sources",
                columns: table => new
                {
                    excluded_columns = table.Column<List<global::System.String>>(type: "text[]", nullable: false),
                    hash_files_relative = table.Column<List<global::System.String>>(type: "text[]", nullable: false),
                    excluded_tables = table.Column<List<global::System.String>>(type: "text[]", nullable: false),
                    target_indices = table.Column<List<global::System.String>>(type: "text[]", nullable: false),
                    included_tags = table.Column<List<global::System.String>>(type: "text[]", nullable: false),
                    included_tables = table.Column<List<global::System.String>>(type: "text[]", nullable: false),
                    scheduled_crons = table.Column<List<global::System.String>>(type: "text[]", nullable: false),
                    excluded_tags = table.Column<List<global::System.String>>(type: "text[]", nullable: false),
                    included_routines = table.Column<List<global::System.String>>(type: "text[]", nullable: false),
                    excluded_routines = table.Column<List<global::System.String>>(type: "text[]", nullable: false)
                },
                constraints: table =>
                {
                   
                });

            migrationBuilder.CreateTable(
                name: "user_statuses",
                columns: table => new
                {
                    id = table.Column<int>(type: "integer", nullable: false),
                    tenant_code = table.Column<string>(type: "text", nullable: false)
                },
                constraints: table =>
                {
                    // Composite key: an id may repeat across tenants, but each pair is unique. For
                    // example, (1, "a") and (1, "b") can coexist, while a second (1, "a") is
                    // rejected.
                    table.PrimaryKey("pk_user_statuses", x => new { x.id, x.tenant_code });
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither table declares a foreign key to the other in this migration, so the order of
            // the two drops does not matter here.
            migrationBuilder.DropTable(
                name: "data_sources");

            migrationBuilder.DropTable(
                name: "user_statuses");
        }
    }
}
