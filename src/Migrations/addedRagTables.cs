/*
 * Creates the PostgreSQL tables for retrieval data: vector stores, file groups, files and
 * stand-alone word embeddings. Up builds vector_stores and file_groups before files, because the
 * files table holds foreign keys to both and a constraint can only reference a table that already
 * exists. Every table carries the same tenant, audit and soft-delete columns (tenant_code, created
 * and modified fields, is_deleted, deleted_date_time), with a text primary key named id. Down
 * drops files before file_groups and vector_stores so that no remaining foreign key still points
 * at a table being dropped.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20250501100000_addedRagTables")]
    public partial class addedRagTables : Migration
    {
        /// <summary>
        /// Creates the retrieval tables: vector stores, file groups, files and word embeddings.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The provider columns are both required, so a row cannot be inserted without knowing
            // which provider holds the store and its identifier there. The database fills
            // is_default with false when an insert leaves it out.
            migrationBuilder.CreateTable(
                name: "vector_stores",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                    description = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    provider_type = table.Column<string>(type: "text", nullable: false),
                    provider_vector_store_id = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: false),
                    is_default = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_vector_stores", x => x.id);
                });

            // The index puts id first and tenant_code second, so a query filtering on both
            // columns, or on id alone, can use it.
            migrationBuilder.CreateIndex(
                name: "ix_vector_stores_id_tenant_code",
                table: "vector_stores",
                columns: new[] { "id", "tenant_code" });

            // Unlike vector_stores, name is required here. The database fills is_active with true
            // when an insert leaves it out, so new groups start active.
            migrationBuilder.CreateTable(
                name: "file_groups",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: false),
                    description = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    is_active = table.Column<bool>(type: "boolean", nullable: false, defaultValue: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_file_groups", x => x.id);
                });

            migrationBuilder.CreateIndex(
                name: "ix_file_groups_id_tenant_code",
                table: "file_groups",
                columns: new[] { "id", "tenant_code" });

            // The file_size column is bigint, so sizes beyond the 2,147,483,647 limit of a 32-bit
            // integer, for example a 3,000,000,000-byte file, still fit. The provider_file_id,
            // file_name, file_path and file_type columns are required, while both foreign key
            // columns are nullable.
            migrationBuilder.CreateTable(
                name: "files",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    file_group_id = table.Column<string>(type: "text", nullable: true),
                    provider_file_id = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: false),
                    vector_store_id = table.Column<string>(type: "text", nullable: true),
                    file_name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: false),
                    file_path = table.Column<string>(type: "character varying(500)", maxLength: 500, nullable: false),
                    description = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    file_size = table.Column<long>(type: "bigint", nullable: false),
                    file_type = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_files", x => x.id);
                    // No delete action is given, so the migration builder's default of no action
                    // applies. Deleting a group row fails while any files row still references it.
                    // Setting is_deleted does not touch the constraint, because the row stays in
                    // place. A null file_group_id means the file belongs to no group.
                    table.ForeignKey(
                        name: "fk_files_file_groups_file_group_id",
                        column: x => x.file_group_id,
                        principalTable: "file_groups",
                        principalColumn: "id");
                    // This works the same way as the group key: a null vector_store_id is allowed,
                    // and hard-deleting a referenced store fails while files still point at it.
                    table.ForeignKey(
                        name: "fk_files_vector_stores_vector_store_id",
                        column: x => x.vector_store_id,
                        principalTable: "vector_stores",
                        principalColumn: "id");
                });

            // PostgreSQL does not index the referencing column of a foreign key by itself. This
            // index speeds up joins from files to groups and the check run when a group row is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "ix_files_file_group_id",
                table: "files",
                column: "file_group_id");

            migrationBuilder.CreateIndex(
                name: "ix_files_id_tenant_code",
                table: "files",
                columns: new[] { "id", "tenant_code" });

            // This index plays the same role for vector_store_id, covering joins to vector_stores
            // and delete checks on that table.
            migrationBuilder.CreateIndex(
                name: "ix_files_vector_store_id",
                table: "files",
                column: "vector_store_id");

            // Embeddings have no foreign key to any other table; each row stores a word and its
            // vector. The float[] column maps to a PostgreSQL array of single-precision values,
            // and its length is not fixed by the schema. Only this table gives is_deleted a
            // database default of false.
            migrationBuilder.CreateTable(
                name: "embeddings",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    word = table.Column<string>(type: "text", nullable: true),
                    embedding = table.Column<float[]>(type: "float[]", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("pk_embeddings", x => x.id);
                });

            migrationBuilder.CreateIndex(
                name: "ix_embeddings_id_tenant_code",
                table: "embeddings",
                columns: new[] { "id", "tenant_code" });

            // This index serves queries that filter embeddings by tenant alone.
            migrationBuilder.CreateIndex(
                name: "ix_embeddings_tenant_code",
                table: "embeddings",
                column: "tenant_code");

            // With tenant_code first, this index can answer the common filter of one tenant's rows
            // that are not soft-deleted, for example tenant_code = 'A' and is_deleted = false.
            migrationBuilder.CreateIndex(
                name: "ix_embeddings_tenant_code_is_deleted",
                table: "embeddings",
                columns: new[] { "tenant_code", "is_deleted" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The files table goes first, since its two foreign keys reference the tables dropped
            // after it. Dropping a principal table while those constraints exist would fail.
            migrationBuilder.DropTable(
                name: "files");

            // Once files is gone, nothing references file_groups, so it can be dropped.
            migrationBuilder.DropTable(
                name: "file_groups");

            // Once files is gone, nothing references vector_stores either.
            migrationBuilder.DropTable(
                name: "vector_stores");
        }
    }
}
