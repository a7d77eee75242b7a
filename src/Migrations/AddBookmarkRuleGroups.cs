/*
 * Creates three PostgreSQL tables for grouping bookmark rules: a group header table, an item table
 * linking groups to rules by uuid with a priority, and an assignment table linking groups to
 * targets named by a type string and a uuid. Up creates the group table first because both child
 * tables declare foreign keys to it, then hooks the items to the bookmark_rules table. Every table
 * carries the same tenant, audit and soft-delete columns. Down drops the tables in reverse
 * dependency order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using NpgsqlTypes;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class AddBookmarkRuleGroups : Migration
    {
        /// <summary>
        /// Runs inside the migration's transaction, so a failure at any step leaves none of these
        /// tables behind.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The id uses identity by default, so PostgreSQL generates it unless an insert
            // supplies one explicitly. The is_deleted and deleted_date_time columns mark rows as
            // removed without deleting them, so the cascade rules below act only on real deletes.
            migrationBuilder.CreateTable(
                name: "bookmark_rule_groups",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: false),
                    description = table.Column<string>(type: "text", maxLength: 1000, nullable: true),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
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
                    // Both child tables reference this key, so this table must exist before either
                    // of them is created.
                    table.PrimaryKey("pk_bookmark_rule_groups", x => x.id);
                });

            // Pairs the key with tenant_code, so lookups by id that also check the tenant can be
            // answered from the index alone.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_id_tenant_code",
                table: "bookmark_rule_groups",
                columns: new[] { "id", "tenant_code" });

            // Serves listing a tenant's active or inactive groups. It is not unique, so a tenant
            // may hold many groups.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_tenant_code_is_active",
                table: "bookmark_rule_groups",
                columns: new[] { "tenant_code", "is_active" });

            // This index is not unique, so two groups in one tenant may share a name unless other
            // code prevents it.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_tenant_code_name",
                table: "bookmark_rule_groups",
                columns: new[] { "tenant_code", "name" });

            // Each row places one bookmark rule in one group, and priority orders the rules within
            // that group.
            migrationBuilder.CreateTable(
                name: "bookmark_rule_groups_items",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    bookmark_rule_group_id = table.Column<long>(type: "bigint", nullable: false),
                    bookmark_rule_id = table.Column<Guid>(type: "uuid", nullable: false),
                    priority = table.Column<int>(type: "integer", nullable: false),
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
                    // Index and constraint names must fit PostgreSQL's 63-byte identifier limit.
                    // The shortened names here are the real database names, so later migrations
                    // must refer to them exactly as written.
                    table.PrimaryKey("pk_bookmark_rule_groups_items", x => x.id);
                    // Deleting a group row removes all of its item rows in the same statement.
                    table.ForeignKey(
                        name: "fk_bookmark_rule_groups_items_bookmark_rule_groups_bookmark_ru",
                        column: x => x.bookmark_rule_group_id,
                        principalTable: "bookmark_rule_groups",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Covers joins and cascade checks from a group to its items.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_items_bookmark_rule_group_id",
                table: "bookmark_rule_groups_items",
                column: "bookmark_rule_group_id");

            // Lets a rule appear at most once per group. Soft-deleted rows still count, so a group
            // and rule pair stays taken while its row has is_deleted set to true.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_items_bookmark_rule_group_id_bookmark_",
                table: "bookmark_rule_groups_items",
                columns: new[] { "bookmark_rule_group_id", "bookmark_rule_id" },
                unique: true);

            // Not unique, so two items in a group may share a priority, and their relative order
            // is then not fixed by this schema.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_items_bookmark_rule_group_id_priority",
                table: "bookmark_rule_groups_items",
                columns: new[] { "bookmark_rule_group_id", "priority" });

            // Serves finding every group that contains a given rule, and supports the cascade from
            // bookmark_rules added below.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_items_bookmark_rule_id",
                table: "bookmark_rule_groups_items",
                column: "bookmark_rule_id");

            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_items_id_tenant_code",
                table: "bookmark_rule_groups_items",
                columns: new[] { "id", "tenant_code" });

            // Added after the table is created and targets bookmark_rules.id, so that table must
            // already exist with a uuid id column. Deleting a rule removes its memberships in
            // every group.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_rule_groups_items_bookmark_rules_bookmark_rule_id",
                table: "bookmark_rule_groups_items",
                column: "bookmark_rule_id",
                principalTable: "bookmark_rules",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Each row attaches a group to a target identified by assign_type, up to 32
            // characters, and assign_id. Priority orders the groups that apply to one target.
            migrationBuilder.CreateTable(
                name: "bookmark_rule_groups_assignments",
                columns: table => new
                {
                    id = table.Column<long>(type: "bigint", nullable: false)
                        .Annotation("Npgsql:ValueGenerationStrategy", NpgsqlValueGenerationStrategy.IdentityByDefaultColumn),
                    bookmark_rule_group_id = table.Column<long>(type: "bigint", nullable: false),
                    assign_type = table.Column<string>(type: "character varying(32)", maxLength: 32, nullable: false),
                    assign_id = table.Column<Guid>(type: "uuid", nullable: false),
                    priority = table.Column<int>(type: "integer", nullable: false),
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
                    // No foreign key is declared on assign_id, so the database does not check that
                    // the target exists.
                    table.PrimaryKey("pk_bookmark_rule_groups_assignments", x => x.id);
                    // Deleting a group also removes all of its assignments.
                    table.ForeignKey(
                        name: "fk_bookmark_rule_groups_assignments_bookmark_rule_groups_bookm",
                        column: x => x.bookmark_rule_group_id,
                        principalTable: "bookmark_rule_groups",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Serves finding every group assigned to one target, across all tenants.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_assignments_assign_type_assign_id",
                table: "bookmark_rule_groups_assignments",
                columns: new[] { "assign_type", "assign_id" });

            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_assignments_bookmark_rule_group_id",
                table: "bookmark_rule_groups_assignments",
                column: "bookmark_rule_group_id");

            // A group can be assigned to a given type and id pair only once. For example,
            // assigning the same group twice to the same target fails on the second insert,
            // including when the first row is soft-deleted.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_assignments_bookmark_rule_group_id_ass",
                table: "bookmark_rule_groups_assignments",
                columns: new[] { "bookmark_rule_group_id", "assign_type", "assign_id" },
                unique: true);

            // Pairs the key with tenant_code, matching the same index on the other two tables.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_assignments_id_tenant_code",
                table: "bookmark_rule_groups_assignments",
                columns: new[] { "id", "tenant_code" });

            // The column order lets a query filter by tenant, type and id and then read that
            // target's assignments already sorted by priority.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_groups_assignments_tenant_code_assign_type_as",
                table: "bookmark_rule_groups_assignments",
                columns: new[] { "tenant_code", "assign_type", "assign_id", "priority" });
        }

        /// <summary>
        /// Drops the tables in reverse dependency order. Dropping the item table also removes its
        /// foreign key to bookmark_rules and leaves that table untouched.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Assignments go first because they reference the group table.
            migrationBuilder.DropTable(
                name: "bookmark_rule_groups_assignments");

            // Items also reference groups, so they must be gone before the parent table is
            // dropped.
            migrationBuilder.DropTable(
                name: "bookmark_rule_groups_items");

            // Dropping the parent last means no foreign key still points at it.
            migrationBuilder.DropTable(
                name: "bookmark_rule_groups");
        }
    }
}
