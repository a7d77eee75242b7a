/*
 * Extends the PostgreSQL schema through Entity Framework Core migrations. Up creates ten tables:
 * device registrations and refresh tokens, app version records, bookmark creation questions and
 * answers, and bookmark rules with their suggestions, actions, events and team links. It then adds
 * three columns to contacts. Down drops the ten tables and the three columns. Principal tables are
 * created before the tables that reference them, and Down drops dependents before their
 * principals. Every new table carries the same tenant_code, audit (created/modified) and
 * soft-delete (is_deleted, deleted_date_time) columns, plus an index on (id, tenant_code).
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    public partial class AddMobileAppSupportedTable : Migration
    {
        /// <summary>
        /// Each table is created before any constraint that points at it, because PostgreSQL
        /// rejects a foreign key whose principal table does not exist yet. For example,
        /// user_devices must come before refresh_tokens, and bookmark_rules before suggestions,
        /// actions, events and team links. users, teams, call_records and contacts are not created
        /// here, so they must already exist when this runs.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // device_id is a non-null uuid and is unique across the table, so one device row
            // stands for one device_id. user_id is nullable, so a device row can exist with no
            // user. The 55-character columns make PostgreSQL reject longer values: a 56-character
            // device_type fails the insert.
            migrationBuilder.CreateTable(
                name: "user_devices",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    device_id = table.Column<Guid>(type: "uuid", nullable: false),
                    device_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    app_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    app_version = table.Column<string>(type: "text", nullable: true),
                    device_name = table.Column<string>(type: "text", nullable: true),
                    push_token = table.Column<string>(type: "text", nullable: true),
                    last_seen_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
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
                    // The text id is the row key. Every table in this migration uses a text
                    // primary key named id.
                    table.PrimaryKey("pk_user_devices", x => x.id);
                    // The alternate key makes device_id a valid target for a foreign key, because
                    // PostgreSQL needs a unique or primary key on the referenced column.
                    // refresh_tokens relies on this when it references user_devices.device_id.
                    table.UniqueConstraint("ak_user_devices_device_id", x => x.device_id);
                    // With Cascade, deleting a users row deletes its device rows in the same
                    // statement. Rows whose user_id is null are not tied to any user and are not
                    // affected.
                    table.ForeignKey(
                        name: "fk_user_devices_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This unique index also makes a second row with an already used device_id fail on
            // insert or update.
            migrationBuilder.CreateIndex(
                name: "ix_user_devices_device_id",
                table: "user_devices",
                column: "device_id",
                unique: true);

            // The composite index leads with the primary key id and adds tenant_code. It serves
            // lookups that filter on both. Every table created here gets the same pair.
            migrationBuilder.CreateIndex(
                name: "ix_user_devices_id_tenant_code",
                table: "user_devices",
                columns: new[] { "id", "tenant_code" });

            // Indexes the foreign key column, so listing a user's devices and cascading a user
            // delete do not scan the whole table.
            migrationBuilder.CreateIndex(
                name: "ix_user_devices_user_id",
                table: "user_devices",
                column: "user_id");

            // refresh_tokens hangs off both users and user_devices. device_id is non-null, so
            // every token must name a device_id that already exists in user_devices. An insert
            // with an unknown device_id fails.
            migrationBuilder.CreateTable(
                name: "refresh_tokens",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    device_id = table.Column<Guid>(type: "uuid", nullable: false),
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
                    // Tokens are identified by their own text id, not by device or user.
                    table.PrimaryKey("pk_refresh_tokens", x => x.id);
                    // This points at user_devices.device_id, not at user_devices.id. With Cascade,
                    // deleting a device row deletes its tokens as well.
                    table.ForeignKey(
                        name: "fk_refresh_tokens_user_devices_device_id",
                        column: x => x.device_id,
                        principalTable: "user_devices",
                        principalColumn: "device_id",
                        onDelete: ReferentialAction.Cascade);
                    // A second cascade path: deleting a user removes its tokens directly, and also
                    // through its deleted devices. Both paths end in the same rows, so PostgreSQL
                    // simply deletes them.
                    table.ForeignKey(
                        name: "fk_refresh_tokens_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Supports finding a device's tokens and the cascade from user_devices deletes.
            migrationBuilder.CreateIndex(
                name: "ix_refresh_tokens_device_id",
                table: "refresh_tokens",
                column: "device_id");

            // Same (id, tenant_code) pair as the other tables in this migration.
            migrationBuilder.CreateIndex(
                name: "ix_refresh_tokens_id_tenant_code",
                table: "refresh_tokens",
                columns: new[] { "id", "tenant_code" });

            // Supports finding a user's tokens and the cascade from users deletes.
            migrationBuilder.CreateIndex(
                name: "ix_refresh_tokens_user_id",
                table: "refresh_tokens",
                column: "user_id");

            // app_versions has no foreign keys, so its place in the order does not matter.
            // changelog is jsonb, so PostgreSQL parses it on write and rejects text that is not
            // valid JSON. latest_version and minimum_version are plain nullable text, so the
            // database does not check their format or compare them.
            migrationBuilder.CreateTable(
                name: "app_versions",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    app_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    device_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    latest_version = table.Column<string>(type: "text", nullable: true),
                    minimum_version = table.Column<string>(type: "text", nullable: true),
                    changelog = table.Column<string>(type: "jsonb", nullable: true),
                    store_url = table.Column<string>(type: "text", nullable: true),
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
                    // A bare primary key; app_type and device_type carry no uniqueness constraint
                    // here.
                    table.PrimaryKey("pk_app_versions", x => x.id);
                });

            // Same (id, tenant_code) pair as the other tables.
            migrationBuilder.CreateIndex(
                name: "ix_app_versions_id_tenant_code",
                table: "app_versions",
                columns: new[] { "id", "tenant_code" });

            // The questions table is created before bookmark_creation_answers, which references
            // it. choices_json is plain text, so the database stores it without checking it as
            // JSON, unlike the jsonb columns elsewhere in this migration. required, is_active,
            // allow_multiple and display_order are non-null, so inserts must supply them.
            migrationBuilder.CreateTable(
                name: "bookmark_creation_questions",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    type = table.Column<string>(type: "text", nullable: true),
                    description = table.Column<string>(type: "text", nullable: true),
                    required = table.Column<bool>(type: "boolean", nullable: false),
                    param_code = table.Column<string>(type: "text", nullable: true),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
                    allow_multiple = table.Column<bool>(type: "boolean", nullable: false),
                    choices_json = table.Column<string>(type: "text", nullable: true),
                    placeholder = table.Column<string>(type: "text", nullable: true),
                    display_order = table.Column<int>(type: "integer", nullable: false),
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
                    // Questions are keyed only by id, so nothing here stops two rows from sharing
                    // a param_code.
                    table.PrimaryKey("pk_bookmark_creation_questions", x => x.id);
                });

            // A plain b-tree on display_order, which helps queries that sort or range-filter
            // questions by it.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_creation_questions_display_order",
                table: "bookmark_creation_questions",
                column: "display_order");

            // Same (id, tenant_code) pair as the other tables.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_creation_questions_id_tenant_code",
                table: "bookmark_creation_questions",
                columns: new[] { "id", "tenant_code" });

            // Indexes the boolean flag that filters active questions.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_creation_questions_is_active",
                table: "bookmark_creation_questions",
                column: "is_active");

            // Non-unique index, so duplicate or null param_code values are allowed.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_creation_questions_param_code",
                table: "bookmark_creation_questions",
                column: "param_code");

            // question_id is non-null, so every answer must reference an existing question.
            // user_id is nullable and has no foreign key, so the database does not check it
            // against users. answer_value is jsonb and answered_at is required. rules_generated
            // and rules_generated_at record whether and when rules were generated from the answer.
            migrationBuilder.CreateTable(
                name: "bookmark_creation_answers",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    question_id = table.Column<string>(type: "text", nullable: false),
                    answer_value = table.Column<string>(type: "jsonb", nullable: true),
                    answered_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    rules_generated = table.Column<bool>(type: "boolean", nullable: false),
                    rules_generated_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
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
                    // Answers have their own id, so one user can store several answers to one
                    // question.
                    table.PrimaryKey("pk_bookmark_creation_answers", x => x.id);
                    // With Cascade, deleting a question deletes all its answers. The constraint
                    // name is shortened, so any later drop or rename must use it exactly as
                    // written.
                    table.ForeignKey(
                        name: "fk_bookmark_creation_answers_bookmark_creation_questions_quest",
                        column: x => x.question_id,
                        principalTable: "bookmark_creation_questions",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Same (id, tenant_code) pair as the other tables.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_creation_answers_id_tenant_code",
                table: "bookmark_creation_answers",
                columns: new[] { "id", "tenant_code" });

            // Supports fetching a question's answers and the cascade from question deletes.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_creation_answers_question_id",
                table: "bookmark_creation_answers",
                column: "question_id");

            // Indexes the flag so answers not yet processed (false) can be found without a full
            // scan.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_creation_answers_rules_generated",
                table: "bookmark_creation_answers",
                column: "rules_generated");

            // Unlike most tables here, answers also get an index on tenant_code by itself.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_creation_answers_tenant_code",
                table: "bookmark_creation_answers",
                column: "tenant_code");

            // Indexes user_id even though it has no foreign key.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_creation_answers_user_id",
                table: "bookmark_creation_answers",
                column: "user_id");

            // bookmark_rules is the principal for suggestions, actions, events and team links, so
            // it must exist before any of them. tenant_id is a non-null uuid alongside the
            // nullable tenant_code. threshold is a required double, and capture_limit is a
            // nullable integer. Length limits apply: name up to 200 characters, description up to
            // 1000, colour up to 16, icon up to 64. values and notifiers are unbounded text.
            migrationBuilder.CreateTable(
                name: "bookmark_rules",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    description = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    rule_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    values = table.Column<string>(type: "text", nullable: true),
                    threshold = table.Column<double>(type: "double precision", nullable: false),
                    bookmark_type = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
                    channel = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    notifiers = table.Column<string>(type: "text", nullable: true),
                    visibility = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    capture_limit = table.Column<int>(type: "integer", nullable: true),
                    is_ai_generated = table.Column<bool>(type: "boolean", nullable: false),
                    ai_suggestion_id = table.Column<string>(type: "text", nullable: true),
                    colour = table.Column<string>(type: "character varying(16)", maxLength: 16, nullable: true),
                    icon = table.Column<string>(type: "character varying(64)", maxLength: 64, nullable: true),
                    is_favorite = table.Column<bool>(type: "boolean", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    tenant_id = table.Column<Guid>(type: "uuid", nullable: false)
                },
                constraints: table =>
                {
                    // Rules are keyed by id alone; names are not unique.
                    table.PrimaryKey("pk_bookmark_rules", x => x.id);
                });

            // Same (id, tenant_code) pair as the other tables.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rules_id_tenant_code",
                table: "bookmark_rules",
                columns: new[] { "id", "tenant_code" });

            // Indexes is_active for filtering active rules.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rules_is_active",
                table: "bookmark_rules",
                column: "is_active");

            // Indexes the non-null tenant_id uuid.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rules_tenant_id",
                table: "bookmark_rules",
                column: "tenant_id");

            // ai_suggestion_id is indexed but has no foreign key, so the database does not check
            // its value against bookmark_rule_suggestions.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rules_ai_suggestion_id",
                table: "bookmark_rules",
                column: "ai_suggestion_id");

            // Suggestions are created after bookmark_rules because of the converted_to_rule_id
            // foreign key added below. confidence is a required double. suggested_threshold and
            // suggested_channel are optional. status is a required string of up to 55 characters.
            // The review fields (reviewed_by_user_id, reviewed_at, review_comments) are all
            // nullable, so a row can exist before any review.
            migrationBuilder.CreateTable(
                name: "bookmark_rule_suggestions",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    tenant_id = table.Column<Guid>(type: "uuid", nullable: false),
                    suggested_value = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    source_examples = table.Column<string>(type: "text", nullable: true),
                    suggested_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    confidence = table.Column<double>(type: "double precision", nullable: false),
                    suggested_threshold = table.Column<double>(type: "double precision", nullable: true),
                    suggested_channel = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    status = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    reviewed_by_user_id = table.Column<string>(type: "text", nullable: true),
                    reviewed_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    review_comments = table.Column<string>(type: "text", nullable: true),
                    converted_to_rule_id = table.Column<string>(type: "text", nullable: true),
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
                    // Suggestions use their own text id.
                    table.PrimaryKey("pk_bookmark_rule_suggestions", x => x.id);
                    // SetNull clears reviewed_by_user_id when the reviewing user is deleted, so
                    // the suggestion survives. This needs the column to be nullable, which it is.
                    table.ForeignKey(
                        name: "fk_bookmark_rule_suggestions_users_reviewed_by_user_id",
                        column: x => x.reviewed_by_user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                });

            // Indexes the conversion link used by the foreign key added below.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_suggestions_converted_to_rule_id",
                table: "bookmark_rule_suggestions",
                column: "converted_to_rule_id");

            // Same (id, tenant_code) pair as the other tables.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_suggestions_id_tenant_code",
                table: "bookmark_rule_suggestions",
                columns: new[] { "id", "tenant_code" });

            // Supports the SetNull action when a users row is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_suggestions_reviewed_by_user_id",
                table: "bookmark_rule_suggestions",
                column: "reviewed_by_user_id");

            // Indexes status for filtering suggestions by review state.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_suggestions_status",
                table: "bookmark_rule_suggestions",
                column: "status");

            // Indexes the non-null tenant_id uuid, as on bookmark_rules.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_suggestions_tenant_id",
                table: "bookmark_rule_suggestions",
                column: "tenant_id");

            // Added after the table rather than inside CreateTable. bookmark_rules already exists
            // at this point, so the constraint can be created. SetNull means deleting a rule
            // leaves the suggestion in place with converted_to_rule_id set to null. The name is
            // shortened, so refer to it exactly as written.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_rule_suggestions_bookmark_rules_converted_to_rule_",
                table: "bookmark_rule_suggestions",
                column: "converted_to_rule_id",
                principalTable: "bookmark_rules",
                principalColumn: "id",
                onDelete: ReferentialAction.SetNull);

            // Actions belong to a rule through a non-null rule_id. execution_order is a required
            // integer, and nothing here makes it unique per rule, so two actions can share a
            // position. action_type is limited to 128 characters and content_type to 55.
            // action_parameters and content are unbounded text.
            migrationBuilder.CreateTable(
                name: "bookmark_rule_actions",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    rule_id = table.Column<string>(type: "text", nullable: false),
                    action_type = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    action_parameters = table.Column<string>(type: "text", nullable: true),
                    content_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    content = table.Column<string>(type: "text", nullable: true),
                    execution_order = table.Column<int>(type: "integer", nullable: false),
                    is_enabled = table.Column<bool>(type: "boolean", nullable: false),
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
                    // Actions are keyed by their own id.
                    table.PrimaryKey("pk_bookmark_rule_actions", x => x.id);
                });

            // Indexes execution_order on its own, without rule_id.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_actions_execution_order",
                table: "bookmark_rule_actions",
                column: "execution_order");

            // Same (id, tenant_code) pair as the other tables.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_actions_id_tenant_code",
                table: "bookmark_rule_actions",
                columns: new[] { "id", "tenant_code" });

            // Indexes is_enabled for filtering enabled actions.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_actions_is_enabled",
                table: "bookmark_rule_actions",
                column: "is_enabled");

            // Supports loading a rule's actions and the cascade from rule deletes.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rule_actions_rule_id",
                table: "bookmark_rule_actions",
                column: "rule_id");

            // With Cascade, deleting a rule deletes all its actions. rule_id is non-null, so an
            // action cannot outlive its rule or exist without one.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_rule_actions_bookmark_rules_rule_id",
                table: "bookmark_rule_actions",
                column: "rule_id",
                principalTable: "bookmark_rules",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Each event links a call_records row to an optional rule. call_id is required and
            // rule_id is nullable, so an event can be stored with no rule. matched_text is
            // required and limited to 5000 characters, so a longer match fails the insert. channel
            // is limited to 50 characters, unlike the 55 used elsewhere. timestamp and
            // offset_seconds are required. legacy_bookmark_id is nullable text with no constraint.
            migrationBuilder.CreateTable(
                name: "bookmark_events",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    call_id = table.Column<string>(type: "text", nullable: false),
                    rule_id = table.Column<string>(type: "text", nullable: true),
                    matched_text = table.Column<string>(type: "character varying(5000)", maxLength: 5000, nullable: false),
                    confidence = table.Column<double>(type: "double precision", nullable: false),
                    channel = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: false),
                    timestamp = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    offset_seconds = table.Column<double>(type: "double precision", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    actions_executed = table.Column<bool>(type: "boolean", nullable: false),
                    actions_executed_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    legacy_bookmark_id = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // Events are keyed by their own id.
                    table.PrimaryKey("pk_bookmark_events", x => x.id);
                });

            // Supports listing a call's events and the cascade from call_records deletes.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_events_call_id",
                table: "bookmark_events",
                column: "call_id");

            // Same (id, tenant_code) pair as the other tables.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_events_id_tenant_code",
                table: "bookmark_events",
                columns: new[] { "id", "tenant_code" });

            // Supports listing a rule's events and the cascade from rule deletes.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_events_rule_id",
                table: "bookmark_events",
                column: "rule_id");

            // A b-tree on the event time, which helps queries that filter or sort by timestamp.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_events_timestamp",
                table: "bookmark_events",
                column: "timestamp");

            // With Cascade, deleting a rule also deletes every event it produced. Events whose
            // rule_id is null are not tied to any rule.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_events_bookmark_rules_rule_id",
                table: "bookmark_events",
                column: "rule_id",
                principalTable: "bookmark_rules",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Indexes actions_executed so events whose actions have not run (false) can be found
            // without a full scan.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_events_actions_executed",
                table: "bookmark_events",
                column: "actions_executed");

            // With Cascade, deleting a call_records row deletes its events. This is a second
            // delete path into bookmark_events, alongside the rule cascade above.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_events_call_records_call_id",
                table: "bookmark_events",
                column: "call_id",
                principalTable: "call_records",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // A link table between teams and bookmark_rules. bookmark_rule_id is required and
            // team_id is nullable.
            migrationBuilder.CreateTable(
                name: "team_bookmark_rules",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    team_id = table.Column<string>(type: "text", nullable: true),
                    bookmark_rule_id = table.Column<string>(type: "text", nullable: false),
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
                    // Rows have their own id, as well as the unique (team_id, bookmark_rule_id)
                    // pair below.
                    table.PrimaryKey("pk_team_bookmark_rules", x => x.id);
                    // Deleting a rule removes all its team links.
                    table.ForeignKey(
                        name: "fk_team_bookmark_rules_bookmark_rules_bookmark_rule_id",
                        column: x => x.bookmark_rule_id,
                        principalTable: "bookmark_rules",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a team removes all its rule links. Rows with a null team_id are not
                    // tied to any team.
                    table.ForeignKey(
                        name: "fk_team_bookmark_rules_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Supports finding the teams a rule is linked to and the cascade from rule deletes.
            migrationBuilder.CreateIndex(
                name: "ix_team_bookmark_rules_bookmark_rule_id",
                table: "team_bookmark_rules",
                column: "bookmark_rule_id");

            // Same (id, tenant_code) pair as the other tables.
            migrationBuilder.CreateIndex(
                name: "ix_team_bookmark_rules_id_tenant_code",
                table: "team_bookmark_rules",
                columns: new[] { "id", "tenant_code" });

            // Supports the cascade from teams and lookups by team.
            migrationBuilder.CreateIndex(
                name: "ix_team_bookmark_rules_team_id",
                table: "team_bookmark_rules",
                column: "team_id");

            // Stops the same rule from being linked twice to one team, so a second insert of the
            // pair fails. PostgreSQL treats nulls as distinct in a unique index by default, so
            // rows with a null team_id are not checked against each other.
            migrationBuilder.CreateIndex(
                name: "ix_team_bookmark_rules_team_id_bookmark_rule_id",
                table: "team_bookmark_rules",
                columns: new[] { "team_id", "bookmark_rule_id" },
                unique: true);

            // A nullable text column, so existing contacts get null and no default is needed.
            migrationBuilder.AddColumn<string>(
                name: "last_call_sentiment",
                table: "contacts",
                type: "text",
                nullable: true);

            // This column is non-null, so a default is required to add it to a table that may
            // already hold rows. Every existing contact starts with false.
            migrationBuilder.AddColumn<bool>(
                name: "record_and_transcript_calls_enable",
                table: "contacts",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Non-null with default 0, so every existing contact starts with a total of 0.
            migrationBuilder.AddColumn<int>(
                name: "total_triggered_bookmark",
                table: "contacts",
                type: "integer",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down reverses Up by dropping each table that references another before the table it
            // references. answers go before questions, and events, actions, suggestions and team
            // links before bookmark_rules. refresh_tokens goes before user_devices. Dropping a
            // table also drops its indexes and the foreign keys declared on it. Data in these
            // tables is lost.
            migrationBuilder.DropTable(
                name: "app_versions");

            // Dropped before bookmark_creation_questions, which its foreign key references.
            migrationBuilder.DropTable(
                name: "bookmark_creation_answers");

            // Removes the foreign keys to bookmark_rules and call_records together with the table.
            migrationBuilder.DropTable(
                name: "bookmark_events");

            // Must go before bookmark_rules because of its rule_id foreign key.
            migrationBuilder.DropTable(
                name: "bookmark_rule_actions");

            // Its foreign keys to users and bookmark_rules go with it, so bookmark_rules can be
            // dropped afterwards.
            migrationBuilder.DropTable(
                name: "bookmark_rule_suggestions");

            // Dropped before user_devices, whose device_id key it references.
            migrationBuilder.DropTable(
                name: "refresh_tokens");

            // Removes the last table that references bookmark_rules, apart from the rule itself.
            migrationBuilder.DropTable(
                name: "team_bookmark_rules");

            // Safe to drop now that bookmark_creation_answers no longer references it.
            migrationBuilder.DropTable(
                name: "bookmark_creation_questions");

            // Dropping this also drops the device_id alternate key, which refresh_tokens needed
            // until it was removed above.
            migrationBuilder.DropTable(
                name: "user_devices");

            // bookmark_rules is dropped last because every other bookmark table referenced it.
            migrationBuilder.DropTable(
                name: "bookmark_rules");

            // Removes the contacts columns added in Up, and their values with them.
            migrationBuilder.DropColumn(
                name: "last_call_sentiment",
                table: "contacts");

            // Drops the boolean flag. Values set since Up are lost.
            migrationBuilder.DropColumn(
                name: "record_and_transcript_calls_enable",
                table: "contacts");

            // Drops the counter column. Rolling Up forward again resets every contact to 0.
            migrationBuilder.DropColumn(
                name: "total_triggered_bookmark",
                table: "contacts");
        }
    }
}
