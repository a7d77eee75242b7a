/*
 * Adds two Postgres tables through an EF Core migration: next_steps and questions, each row tied
 * to one call record and one user. Up builds each table with its primary key and foreign keys,
 * then indexes it, and Down drops both tables again. Both tables carry the same tenant, audit and
 * soft-delete columns. The call_records and users tables, each with an id column, must already
 * exist before Up runs, because the foreign keys point at them.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class NextStepQuestionTableAdded : Migration
    {
        /// <summary>
        /// Each table is created before its indexes, because an index can only be built on a table
        /// that already exists.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // fields is jsonb, so Postgres rejects text that is not valid JSON.
            // next_step_generated_time and is_deleted are non-null and have no database default,
            // so every insert must give them a value.
            migrationBuilder.CreateTable(
                name: "next_steps",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    call_record_id = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: false),
                    rationale = table.Column<string>(type: "text", nullable: true),
                    transcript_quote = table.Column<string>(type: "text", nullable: true),
                    action = table.Column<string>(type: "text", nullable: true),
                    s_object = table.Column<string>(type: "text", nullable: true),
                    record_id = table.Column<string>(type: "text", nullable: true),
                    fields = table.Column<string>(type: "jsonb", nullable: true),
                    next_step_generated_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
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
                    // id is text, so keys are supplied by the caller rather than generated by the
                    // database.
                    table.PrimaryKey("pk_next_steps", x => x.id);
                    // With cascade, deleting a call record also deletes all of its next steps.
                    table.ForeignKey(
                        name: "fk_next_steps_call_records_call_record_id",
                        column: x => x.call_record_id,
                        principalTable: "call_records",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // This second cascade means a next step is deleted when either its call record
                    // or its user is deleted.
                    table.ForeignKey(
                        name: "fk_next_steps_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Postgres does not index referencing columns on its own, so this index serves lookups
            // by call record and the scan a cascade delete makes.
            migrationBuilder.CreateIndex(
                name: "ix_next_steps_call_record_id",
                table: "next_steps",
                column: "call_record_id");

            // id is already unique through the primary key, so this index adds no uniqueness. It
            // pairs id with tenant_code for lookups that filter on both.
            migrationBuilder.CreateIndex(
                name: "ix_next_steps_id_tenant_code",
                table: "next_steps",
                columns: new[] { "id", "tenant_code" });

            // This index plays the same part for user_id: it serves lookups by user and cascade
            // deletes from users.
            migrationBuilder.CreateIndex(
                name: "ix_next_steps_user_id",
                table: "next_steps",
                column: "user_id");

            // question_content is required. is_answered and is_cancelled default to false when an
            // insert omits them, but they stay nullable, so an explicit null is still stored.
            // answer_time is non-null with no default, so it needs a value even for an unanswered
            // question.
            migrationBuilder.CreateTable(
                name: "questions",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    call_record_id = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: false),
                    question_content = table.Column<string>(type: "text", nullable: false),
                    answer = table.Column<string>(type: "text", nullable: true),
                    is_answered = table.Column<bool>(type: "boolean", nullable: true, defaultValue: false),
                    is_cancelled = table.Column<bool>(type: "boolean", nullable: true, defaultValue: false),
                    answer_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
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
                    // Like next_steps, questions uses a caller-supplied text key.
                    table.PrimaryKey("pk_questions", x => x.id);
                    // Deleting a call record removes its questions along with its next steps.
                    table.ForeignKey(
                        name: "fk_questions_call_records_call_record_id",
                        column: x => x.call_record_id,
                        principalTable: "call_records",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a user removes that user's questions too.
                    table.ForeignKey(
                        name: "fk_questions_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index supports finding all questions for a call record.
            migrationBuilder.CreateIndex(
                name: "ix_questions_call_record_id",
                table: "questions",
                column: "call_record_id");

            // The composite index on (id, tenant_code) mirrors the one on next_steps.
            migrationBuilder.CreateIndex(
                name: "ix_questions_id_tenant_code",
                table: "questions",
                columns: new[] { "id", "tenant_code" });

            // This index supports queries and cascade deletes by user.
            migrationBuilder.CreateIndex(
                name: "ix_questions_user_id",
                table: "questions",
                column: "user_id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Neither new table references the other, so they can be dropped in either order. The
            // call_records and users tables they point at are left in place.
            migrationBuilder.DropTable(
                name: "next_steps");

            // Dropping the table also removes its indexes and foreign keys, so they need no
            // separate drop step.
            migrationBuilder.DropTable(
                name: "questions");
        }
    }
}
