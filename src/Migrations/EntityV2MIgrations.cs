/*
 * Builds an EF Core migration for the PostgreSQL store that moves the schema to the entity v2
 * model and back. Up first removes the foreign keys that cross the columns it retypes and casts
 * those text key columns to uuid with raw SQL. It then re-adds the keys, reshapes bookmark_events,
 * and creates the party, call log, per-call detail, usage and note tables in dependency order, so
 * every foreign key's target exists before the key is declared. Down runs the mirror path: it
 * drops the new tables children first, casts the same columns back to text, and re-adds the
 * bookmark_events columns without their old values. It also points bookmark_events.call_id at
 * call_records again. Both methods only queue operations on the MigrationBuilder, and EF Core
 * executes them in the order they were added.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class EntityV2MIgrations : Migration
    {
        /// <summary>
        /// Up's order carries its dependencies. Keys come off before any column changes type, and
        /// the five bookmark keys go back on only once both of their ends are uuid. The parties
        /// table is created before call_logs, and call_logs before every table that points at it.
        /// The bookmark_events link to call_logs is added last, once call_logs exists. If a step is
        /// moved ahead of what it depends on, PostgreSQL rejects that statement and the migration
        /// stops.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The reverse of Down: the mobile app tables get uuid keys, the bookmark events move
            // from call_records to the new call_logs, and the call log, party and activity tables
            // of the entity v2 model are created.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_events_call_records_call_id",
                table: "bookmark_events");

            // The column casts below change one column at a time. If this key stayed in place,
            // there would be a moment when a uuid column on one side faced a text column on the
            // other, and a foreign key cannot join those two types. So every crossing key comes
            // off before the first ALTER COLUMN and goes back on after the last.
            migrationBuilder.DropForeignKey(
                name: "fk_team_bookmark_rules_bookmark_rules_bookmark_rule_id",
                table: "team_bookmark_rules");

            // Constraints are found by name. The same spelling appears in Down's DROP CONSTRAINT
            // IF EXISTS and ADD CONSTRAINT statements and in the AddForeignKey further down. A
            // rename therefore has to be made in all of those places, or the lookup by name fails.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_rule_suggestions_bookmark_rules_converted_to_rule_",
                table: "bookmark_rule_suggestions");

            // This key joins bookmark_rule_actions.rule_id to bookmark_rules.id. Both columns are
            // cast to uuid below, in separate statements, so the key has to be gone before either
            // cast runs.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_rule_actions_bookmark_rules_rule_id",
                table: "bookmark_rule_actions");

            // bookmark_events takes two keys into the casts: this one on rule_id and the
            // call_records key dropped just above on call_id. Only the rule_id key is restored in
            // this method. call_id gets a new target at the very end.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_events_bookmark_rules_rule_id",
                table: "bookmark_events");

            // This key joins bookmark_creation_answers.question_id to
            // bookmark_creation_questions.id. Both columns change type below, in separate
            // statements.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_creation_answers_bookmark_creation_questions_quest",
                table: "bookmark_creation_answers");

            // The index on actions_executed is removed before its column is dropped. Down
            // recreates both, but the column comes back filled with false for every row.
            migrationBuilder.DropIndex(
                name: "ix_bookmark_events_actions_executed",
                table: "bookmark_events");

            // This index is recreated further down as a unique index on the same, by then uuid,
            // column. As a unique index it allows at most one rule per suggestion. Any number of
            // rules can still hold a null ai_suggestion_id, because PostgreSQL treats nulls as
            // distinct in a unique index.
            migrationBuilder.DropIndex(
                name: "ix_bookmark_rules_ai_suggestion_id",
                table: "bookmark_rules");

            // Dropping this column deletes its stored flags. Down adds a column of the same name
            // back with a default of false, so a pass through Up and then Down does not bring the
            // old values back.
            migrationBuilder.DropColumn(
                name: "actions_executed",
                table: "bookmark_events");

            // Down re-adds actions_executed_at as a nullable column, so after a round trip every
            // row holds null here.
            migrationBuilder.DropColumn(
                name: "actions_executed_at",
                table: "bookmark_events");

            // legacy_bookmark_id also returns in Down as nullable text, with no values in any row.
            migrationBuilder.DropColumn(
                name: "legacy_bookmark_id",
                table: "bookmark_events");


            // USING id::uuid parses each existing text value. A single value that is not in a form
            // uuid accepts makes the whole statement fail. suppressTransaction is false, so the
            // statement runs inside the migration's transaction and PostgreSQL rolls back
            // everything Up has done so far. NULL values pass through the cast as NULL. Upper-case
            // hex digits parse, but come back lower-case when Down casts the column to text.
            migrationBuilder.Sql("ALTER TABLE user_devices ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);
            // No key is dropped for refresh_tokens here. This cast therefore succeeds only while
            // no foreign key in the database joins refresh_tokens.id to a column of another type.
            migrationBuilder.Sql("ALTER TABLE refresh_tokens ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);
            // app_versions.id is cast the same way. Every existing value must parse as a uuid, or
            // the statement fails and the migration rolls back.
            migrationBuilder.Sql("ALTER TABLE app_versions ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);
            // bookmark_rules.id is the target of the four rule keys dropped above. Later in Up it
            // is also the target of the two daily usage tables, which declare bookmark_rule_id as
            // uuid. So this cast has to run before those tables are created, or their keys would
            // join uuid to text.
            migrationBuilder.Sql("ALTER TABLE bookmark_rules ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);
            // bookmark_rule_suggestions.id must already be uuid when Up's last step joins it to
            // bookmark_rules.ai_suggestion_id.
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_suggestions ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);
            // bookmark_creation_questions.id becomes uuid before
            // bookmark_creation_answers.question_id is cast. The key between them is restored only
            // after both casts are done.
            migrationBuilder.Sql("ALTER TABLE bookmark_creation_questions ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);
            // After this cast, every non-null bookmark_rule_id must still equal some
            // bookmark_rules.id. Re-adding the key below checks every existing row, and one
            // unmatched id stops the migration there.
            migrationBuilder.Sql("ALTER TABLE team_bookmark_rules ALTER COLUMN bookmark_rule_id TYPE uuid USING bookmark_rule_id::uuid;", suppressTransaction: false);
            // converted_to_rule_id is nullable. Suggestions that were never turned into a rule
            // keep null through the cast and through the SetNull key re-added below.
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_suggestions ALTER COLUMN converted_to_rule_id TYPE uuid USING converted_to_rule_id::uuid;", suppressTransaction: false);
            // Two rules holding the same ai_suggestion_id survive this cast. They would then make
            // the unique index created below fail, because the index is built over the data as it
            // stands after the cast.
            migrationBuilder.Sql("ALTER TABLE bookmark_rules ALTER COLUMN ai_suggestion_id TYPE uuid USING ai_suggestion_id::uuid;", suppressTransaction: false);
            // bookmark_rule_actions.rule_id must end up the same type as bookmark_rules.id before
            // its Cascade key is re-added.
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_actions ALTER COLUMN rule_id TYPE uuid USING rule_id::uuid;", suppressTransaction: false);
            // bookmark_events.rule_id is cast for the same reason. Its key is re-added below with
            // Cascade.
            migrationBuilder.Sql("ALTER TABLE bookmark_events ALTER COLUMN rule_id TYPE uuid USING rule_id::uuid;", suppressTransaction: false);
            // bookmark_creation_answers.question_id becomes uuid so it matches the questions' id
            // column cast above.
            migrationBuilder.Sql("ALTER TABLE bookmark_creation_answers ALTER COLUMN question_id TYPE uuid USING question_id::uuid;", suppressTransaction: false);
            // team_bookmark_rules.id has no key that points at it in this migration. It changes
            // type only so the table's own key matches the others.
            migrationBuilder.Sql("ALTER TABLE team_bookmark_rules ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);
            // bookmark_rule_actions.id is cast after its rule_id. The two are independent because
            // no key from this migration references the actions' id.
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_actions ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);
            // call_id becomes uuid so that it can reference call_logs.id, which is declared uuid.
            // Its old key to call_records was dropped above, so nothing constrains this column
            // between here and the end of Up.
            migrationBuilder.Sql("ALTER TABLE bookmark_events ALTER COLUMN call_id TYPE uuid USING call_id::uuid;", suppressTransaction: false);
            // bookmark_events.id must be uuid before call_activity_messages and
            // bookmark_event_actions are created, because both declare a uuid bookmark_event_id
            // that references it.
            migrationBuilder.Sql("ALTER TABLE bookmark_events ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);
            // bookmark_creation_answers.id is the last key column cast. From here on, the re-added
            // keys see uuid on both sides.
            migrationBuilder.Sql("ALTER TABLE bookmark_creation_answers ALTER COLUMN id TYPE uuid USING id::uuid;", suppressTransaction: false);

            // This re-adds the same named key with Cascade now that both columns are uuid.
            // PostgreSQL checks every existing row while adding it. A bookmark_rule_id with no
            // matching rule stops the migration at this step.
            migrationBuilder.AddForeignKey(
                name: "fk_team_bookmark_rules_bookmark_rules_bookmark_rule_id",
                table: "team_bookmark_rules",
                column: "bookmark_rule_id",
                principalTable: "bookmark_rules",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // SetNull means that deleting a rule clears converted_to_rule_id in the suggestions
            // that point at it. The suggestions themselves are kept.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_rule_suggestions_bookmark_rules_converted_to_rule_",
                table: "bookmark_rule_suggestions",
                column: "converted_to_rule_id",
                principalTable: "bookmark_rules",
                principalColumn: "id",
                onDelete: ReferentialAction.SetNull);

            // Cascade means that deleting a rule deletes all of its bookmark_rule_actions rows in
            // the same statement.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_rule_actions_bookmark_rules_rule_id",
                table: "bookmark_rule_actions",
                column: "rule_id",
                principalTable: "bookmark_rules",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // With Cascade, deleting a rule deletes its bookmark events. Through the Cascade key
            // added later, it also deletes their bookmark_event_actions. call_activity_messages
            // rows that named one of those events keep their place, with bookmark_event_id set to
            // null.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_events_bookmark_rules_rule_id",
                table: "bookmark_events",
                column: "rule_id",
                principalTable: "bookmark_rules",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Cascade means that deleting a creation question deletes every answer that references
            // it.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_creation_answers_bookmark_creation_questions_quest",
                table: "bookmark_creation_answers",
                column: "question_id",
                principalTable: "bookmark_creation_questions",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // The column is non-null, and bookmark_events may already hold rows. The default is
            // written into every existing row, so the NOT NULL column can be added without a
            // separate update. Inserts that leave the column out get the same default. A value
            // longer than 55 characters is rejected with an error, not cut short.
            migrationBuilder.AddColumn<string>(
                name: "category",
                table: "bookmark_events",
                type: "character varying(55)",
                maxLength: 55,
                nullable: false,
                defaultValue: "");

            // source follows the same rules as category: it is non-null, existing rows are filled
            // from the default, and values longer than 55 characters are rejected with an error
            // rather than truncated.
            migrationBuilder.AddColumn<string>(
                name: "source",
                table: "bookmark_events",
                type: "character varying(55)",
                maxLength: 55,
                nullable: false,
                defaultValue: "");


            // A single-column index on category lets lookups by category use the index. It can
            // only be created after the column exists, so it comes after the AddColumn above.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_events_category",
                table: "bookmark_events",
                column: "category");

            // Building this index fails if two rules already share a non-null suggestion id.
            // Afterwards, an insert or update that would give a second rule the same suggestion is
            // rejected.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rules_ai_suggestion_id",
                table: "bookmark_rules",
                column: "ai_suggestion_id",
                unique: true);

            // parties is created first among the new tables because call_logs, party_phones,
            // external_links and call_participants all reference it. The varchar limits are
            // strict: a type longer than 12 characters, or a last_call_sentiment longer than 8,
            // raises an error. preferences is jsonb, so PostgreSQL rejects text that is not valid
            // JSON. is_deleted has no database default, so every insert has to supply it.
            migrationBuilder.CreateTable(
                name: "parties",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    type = table.Column<string>(type: "character varying(12)", maxLength: 12, nullable: false),
                    display_name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: false),
                    first_name = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    last_name = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    job_title = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: true),
                    email = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                    title = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    web_site = table.Column<string>(type: "character varying(500)", maxLength: 500, nullable: true),
                    photo_url = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    last_call_sentiment = table.Column<string>(type: "character varying(8)", maxLength: 8, nullable: false),
                    preferences = table.Column<string>(type: "jsonb", nullable: true),
                    parent_party_id = table.Column<Guid>(type: "uuid", nullable: true),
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
                    // The primary key is declared in the same CREATE TABLE as the self-referencing
                    // key below. That lets parent_party_id point at rows of this same table from
                    // the start.
                    table.PrimaryKey("pk_parties", x => x.id);
                    // SetNull means that deleting a party clears parent_party_id on its direct
                    // children only. Those children stay in the table and keep their own children,
                    // so a grandchild still points at its existing parent.
                    table.ForeignKey(
                        name: "fk_parties_parties_parent_party_id",
                        column: x => x.parent_party_id,
                        principalTable: "parties",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                });

            // Every new table gets an index on id followed by tenant_code. A query that filters on
            // both can be answered from that single index.
            migrationBuilder.CreateIndex(
                name: "ix_parties_id_tenant_code",
                table: "parties",
                columns: new[] { "id", "tenant_code" });

            // PostgreSQL does not index the referencing side of a foreign key by itself. This
            // index serves lookups of a party's children, and it also serves the SetNull update
            // PostgreSQL runs when a parent is deleted, so that update does not scan the whole
            // table.
            migrationBuilder.CreateIndex(
                name: "ix_parties_parent_party_id",
                table: "parties",
                column: "parent_party_id");

            // tenant_code comes first, so equality on tenant plus a match or ordering on
            // display_name uses one index. Queries on display_name alone, without a tenant, cannot
            // use its leading column.
            migrationBuilder.CreateIndex(
                name: "ix_parties_tenant_code_display_name",
                table: "parties",
                columns: new[] { "tenant_code", "display_name" });

            // This index is not unique. Two parties in the same tenant can hold the same email,
            // and the index only speeds up the lookup.
            migrationBuilder.CreateIndex(
                name: "ix_parties_tenant_code_email",
                table: "parties",
                columns: new[] { "tenant_code", "email" });

            // This index serves filtering parties of a given type within one tenant. A query on
            // tenant_code alone can also use it, because tenant_code is its leading column.
            migrationBuilder.CreateIndex(
                name: "ix_parties_tenant_code_type",
                table: "parties",
                columns: new[] { "tenant_code", "type" });

            // call_logs follows parties, which it references. Its text keys user_id, team_id,
            // campaign_id, call_event_id and the two transferred_to columns point at users, teams,
            // campaigns and call_events. Those tables must already exist with id columns of a
            // text-compatible type when Up runs. Several non-null columns have no default and must
            // be supplied on every insert: call_direction, call_medium, transfer_type, view_count,
            // forward_hop_count, the three duration counts and the two booleans.
            migrationBuilder.CreateTable(
                name: "call_logs",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    remote_id = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                    crm_object_id = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                    crm_object_type = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    agent_phone = table.Column<string>(type: "character varying(20)", maxLength: 20, nullable: true),
                    team_id = table.Column<string>(type: "text", nullable: true),
                    customer_phone = table.Column<string>(type: "character varying(20)", maxLength: 20, nullable: true),
                    party_id = table.Column<Guid>(type: "uuid", nullable: true),
                    status = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    call_direction = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    allowed_to_record = table.Column<bool>(type: "boolean", nullable: false),
                    call_medium = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    view_count = table.Column<int>(type: "integer", nullable: false),
                    parent_call_id = table.Column<Guid>(type: "uuid", nullable: true),
                    transfer_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    transferred_to_user_id = table.Column<string>(type: "text", nullable: true),
                    transferred_to_team_id = table.Column<string>(type: "text", nullable: true),
                    transfer_reason = table.Column<string>(type: "character varying(500)", maxLength: 500, nullable: true),
                    transferred_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    forward_hop_count = table.Column<int>(type: "integer", nullable: false),
                    campaign_id = table.Column<string>(type: "text", nullable: true),
                    call_event_id = table.Column<string>(type: "text", nullable: true),
                    is_conference_call = table.Column<bool>(type: "boolean", nullable: false),
                    conference_call_status = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    call_outcome = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    call_record_wrap_up_status = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    call_duration_seconds = table.Column<int>(type: "integer", nullable: false),
                    ring_duration_seconds = table.Column<int>(type: "integer", nullable: false),
                    billable_seconds = table.Column<int>(type: "integer", nullable: false),
                    started_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    answered_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    ended_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    party_switch_logs = table.Column<string>(type: "jsonb", nullable: true),
                    call_flow = table.Column<string>(type: "jsonb", nullable: true),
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
                    // The primary key comes before the parent_call_id key further down, so call
                    // logs can reference other rows in the same table.
                    table.PrimaryKey("pk_call_logs", x => x.id);
                    // Every key on call_logs uses SetNull. Deleting a call event, campaign, party,
                    // team or user therefore never deletes call logs; it only clears the column
                    // that pointed at the deleted row.
                    table.ForeignKey(
                        name: "fk_call_logs_call_events_call_event_id",
                        column: x => x.call_event_id,
                        principalTable: "call_events",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // parent_call_id links a call to another call log. When the parent is deleted,
                    // its child calls stay in the table with a null parent_call_id.
                    table.ForeignKey(
                        name: "fk_call_logs_call_logs_parent_call_id",
                        column: x => x.parent_call_id,
                        principalTable: "call_logs",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // campaign_id is text, so campaigns.id has to be a type a text column can
                    // reference.
                    table.ForeignKey(
                        name: "fk_call_logs_campaigns_campaign_id",
                        column: x => x.campaign_id,
                        principalTable: "campaigns",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // Deleting a party keeps its call history here with party_id cleared. The same
                    // delete also removes the party's phones and external links through their
                    // Cascade keys, but it is blocked while any call_participants row still names
                    // the party.
                    table.ForeignKey(
                        name: "fk_call_logs_parties_party_id",
                        column: x => x.party_id,
                        principalTable: "parties",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // team_id and transferred_to_team_id both reference teams, under separate
                    // constraint names. Deleting a team clears whichever of the two columns
                    // pointed at it.
                    table.ForeignKey(
                        name: "fk_call_logs_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // The transfer target team is constrained independently of team_id, so a call
                    // can name one team as owner and another as transfer target.
                    table.ForeignKey(
                        name: "fk_call_logs_teams_transferred_to_team_id",
                        column: x => x.transferred_to_team_id,
                        principalTable: "teams",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // Deleting a user clears transferred_to_user_id on calls that were transferred
                    // to that user. The call rows themselves are kept.
                    table.ForeignKey(
                        name: "fk_call_logs_users_transferred_to_user_id",
                        column: x => x.transferred_to_user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // Deleting a user also clears user_id here. The call is kept even when both of
                    // its user columns end up null.
                    table.ForeignKey(
                        name: "fk_call_logs_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                });

            // An index on the call_event_id key column lets the SetNull run after a call event is
            // deleted find its rows without a full scan.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_call_event_id",
                table: "call_logs",
                column: "call_event_id");

            // This index serves the SetNull when a campaign is deleted, and lookups of a
            // campaign's calls.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_campaign_id",
                table: "call_logs",
                column: "campaign_id");

            // This is the id plus tenant_code index given to every new table.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_id_tenant_code",
                table: "call_logs",
                columns: new[] { "id", "tenant_code" });

            // This index finds the child calls of a parent call, and serves the SetNull when a
            // parent call log is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_parent_call_id",
                table: "call_logs",
                column: "parent_call_id");

            // This index lists a party's calls, and it keeps the SetNull run on party deletion
            // from scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_party_id",
                table: "call_logs",
                column: "party_id");

            // remote_id is neither unique nor scoped by tenant. The same remote id can appear on
            // several rows, including rows from different tenants.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_remote_id",
                table: "call_logs",
                column: "remote_id");

            // This index serves the SetNull on team deletion, and team lookups that do not filter
            // by tenant.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_team_id",
                table: "call_logs",
                column: "team_id");

            // tenant_code leads, so a query filtering on tenant and call direction uses both
            // columns of this index.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_tenant_code_call_direction",
                table: "call_logs",
                columns: new[] { "tenant_code", "call_direction" });

            // This index supports finding the calls linked to one CRM record within a tenant.
            // crm_object_id is not unique, so several calls can share a record.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_tenant_code_crm_object_id",
                table: "call_logs",
                columns: new[] { "tenant_code", "crm_object_id" });

            // This index serves looking up a tenant's calls by customer_phone. That column is
            // limited to 20 characters.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_tenant_code_customer_phone",
                table: "call_logs",
                columns: new[] { "tenant_code", "customer_phone" });

            // This index serves time-range listings within a tenant, for example tenant_code = X
            // with started_at_utc in a range, ordered by started_at_utc, in a single index scan.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_tenant_code_started_at_utc",
                table: "call_logs",
                columns: new[] { "tenant_code", "started_at_utc" });

            // This index serves filtering by status within a tenant. status is nullable, and nulls
            // are stored in the index as well.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_tenant_code_status",
                table: "call_logs",
                columns: new[] { "tenant_code", "status" });

            // With three columns, this index answers a team's calls in a time range inside one
            // tenant without reading other teams' rows. Its first two columns alone also serve
            // tenant plus team filters.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_tenant_code_team_id_started_at_utc",
                table: "call_logs",
                columns: new[] { "tenant_code", "team_id", "started_at_utc" });

            // This index does the same for one user's calls in a time range within a tenant.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_tenant_code_user_id_started_at_utc",
                table: "call_logs",
                columns: new[] { "tenant_code", "user_id", "started_at_utc" });

            // This index serves the SetNull on transferred_to_team_id when a team is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_transferred_to_team_id",
                table: "call_logs",
                column: "transferred_to_team_id");

            // This index serves the SetNull on transferred_to_user_id when a user is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_transferred_to_user_id",
                table: "call_logs",
                column: "transferred_to_user_id");

            // This index serves the SetNull on user_id when a user is deleted, and lookups of a
            // user's calls across tenants.
            migrationBuilder.CreateIndex(
                name: "ix_call_logs_user_id",
                table: "call_logs",
                column: "user_id");

            // party_id is non-null, so every phone row belongs to exactly one party. phone_e164
            // holds up to 20 characters, enough for an E.164 number, which has at most 15 digits
            // plus a leading plus sign. phone_type is limited to 7 characters, and longer values
            // are rejected with an error.
            migrationBuilder.CreateTable(
                name: "party_phones",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    party_id = table.Column<Guid>(type: "uuid", nullable: false),
                    phone_e164 = table.Column<string>(type: "character varying(20)", maxLength: 20, nullable: false),
                    label = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    phone_type = table.Column<string>(type: "character varying(7)", maxLength: 7, nullable: false),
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
                    // The primary key is the uuid id. A party can have many phone rows.
                    table.PrimaryKey("pk_party_phones", x => x.id);
                    // Cascade means that deleting a party deletes its phone rows in the same
                    // statement.
                    table.ForeignKey(
                        name: "fk_party_phones_parties_party_id",
                        column: x => x.party_id,
                        principalTable: "parties",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This is the id plus tenant_code index given to every new table.
            migrationBuilder.CreateIndex(
                name: "ix_party_phones_id_tenant_code",
                table: "party_phones",
                columns: new[] { "id", "tenant_code" });

            // This index lists a party's phones and serves the Cascade delete when a party is
            // removed.
            migrationBuilder.CreateIndex(
                name: "ix_party_phones_party_id",
                table: "party_phones",
                column: "party_id");

            // Unique per tenant and number. If tenant A already has a party with a given number, a
            // second row with that number in tenant A is rejected, while the same number in tenant
            // B is allowed. Rows with a null tenant_code never collide with each other. The index
            // has no filter, so a soft-deleted row (is_deleted true) still holds its number.
            migrationBuilder.CreateIndex(
                name: "ix_party_phones_tenant_code_phone_e164",
                table: "party_phones",
                columns: new[] { "tenant_code", "phone_e164" },
                unique: true);

            // Each row links one party to an entity id in another system. party_id is non-null,
            // and the table depends on parties through a Cascade key. The varchar limits on
            // system_type, entity_type and sync_status raise an error for longer values. meta_data
            // must be valid JSON, and last_sync_error is capped at 1000 characters.
            migrationBuilder.CreateTable(
                name: "external_links",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    party_id = table.Column<Guid>(type: "uuid", nullable: false),
                    system_type = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: false),
                    external_entity_id = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: false),
                    entity_type = table.Column<string>(type: "character varying(11)", maxLength: 11, nullable: false),
                    sync_status = table.Column<string>(type: "character varying(8)", maxLength: 8, nullable: false),
                    last_sync_error = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    meta_data = table.Column<string>(type: "jsonb", nullable: true),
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
                    // The primary key is the uuid id. A party can hold any number of links.
                    table.PrimaryKey("pk_external_links", x => x.id);
                    // Cascade means that deleting a party deletes all of its external links.
                    table.ForeignKey(
                        name: "fk_external_links_parties_party_id",
                        column: x => x.party_id,
                        principalTable: "parties",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This is the id plus tenant_code index given to every new table.
            migrationBuilder.CreateIndex(
                name: "ix_external_links_id_tenant_code",
                table: "external_links",
                columns: new[] { "id", "tenant_code" });

            // This index serves finding a party's links and the Cascade delete on party removal.
            migrationBuilder.CreateIndex(
                name: "ix_external_links_party_id",
                table: "external_links",
                column: "party_id");

            // This index serves filtering links of one entity type within a tenant.
            migrationBuilder.CreateIndex(
                name: "ix_external_links_tenant_code_entity_type",
                table: "external_links",
                columns: new[] { "tenant_code", "entity_type" });

            // This index serves finding links in a given sync_status within a tenant, for example
            // every link in one state.
            migrationBuilder.CreateIndex(
                name: "ix_external_links_tenant_code_sync_status",
                table: "external_links",
                columns: new[] { "tenant_code", "sync_status" });

            // Within one tenant and system_type, an external entity id can be linked only once, so
            // two parties cannot share it. The same id under a different system_type is a separate
            // key. Soft-deleted rows still count, and rows with a null tenant_code never collide.
            migrationBuilder.CreateIndex(
                name: "ix_external_links_tenant_code_system_type_external_entity_id",
                table: "external_links",
                columns: new[] { "tenant_code", "system_type", "external_entity_id" },
                unique: true);

            // Each row is a message or event tied to one call log through the non-null call_id.
            // start_time_ms and end_time_ms are 32-bit integers, so the largest offset is
            // 2,147,483,647 ms, about 24.8 days. Larger values overflow the column. reactions must
            // be valid JSON. content is unbounded text, and confidence_score is nullable double
            // precision.
            migrationBuilder.CreateTable(
                name: "call_activity_messages",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    event_category = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    event_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    actor_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    visibility = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    severity = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    actor_agent_id = table.Column<string>(type: "text", nullable: true),
                    channel = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    content = table.Column<string>(type: "text", nullable: true),
                    parent_message_id = table.Column<Guid>(type: "uuid", nullable: true),
                    reactions = table.Column<string>(type: "jsonb", nullable: true),
                    start_time_ms = table.Column<int>(type: "integer", nullable: true),
                    end_time_ms = table.Column<int>(type: "integer", nullable: true),
                    bookmark_event_id = table.Column<Guid>(type: "uuid", nullable: true),
                    confidence_score = table.Column<double>(type: "double precision", nullable: true),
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
                    // The primary key is declared before the parent_message_id key, which points
                    // back into this same table.
                    table.PrimaryKey("pk_call_activity_messages", x => x.id);
                    // SetNull means that deleting a bookmark event keeps the message and clears
                    // its bookmark_event_id.
                    table.ForeignKey(
                        name: "fk_call_activity_messages_bookmark_events_bookmark_event_id",
                        column: x => x.bookmark_event_id,
                        principalTable: "bookmark_events",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // Deleting a message clears parent_message_id on its direct replies. The
                    // replies stay in the table as top-level messages.
                    table.ForeignKey(
                        name: "fk_call_activity_messages_call_activity_messages_parent_messag",
                        column: x => x.parent_message_id,
                        principalTable: "call_activity_messages",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // Cascade means that deleting a call log deletes every message whose call_id
                    // names it.
                    table.ForeignKey(
                        name: "fk_call_activity_messages_call_logs_call_id",
                        column: x => x.call_id,
                        principalTable: "call_logs",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a user keeps the messages that user acted on, with actor_agent_id
                    // cleared.
                    table.ForeignKey(
                        name: "fk_call_activity_messages_users_actor_agent_id",
                        column: x => x.actor_agent_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                });

            // This index serves the SetNull on actor_agent_id when a user is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_call_activity_messages_actor_agent_id",
                table: "call_activity_messages",
                column: "actor_agent_id");

            // This index serves the SetNull when a bookmark event is deleted, and finding the
            // messages tied to an event.
            migrationBuilder.CreateIndex(
                name: "ix_call_activity_messages_bookmark_event_id",
                table: "call_activity_messages",
                column: "bookmark_event_id");

            // This index serves reading one call's messages for a single channel.
            migrationBuilder.CreateIndex(
                name: "ix_call_activity_messages_call_id_channel",
                table: "call_activity_messages",
                columns: new[] { "call_id", "channel" });

            // With call_id first, this index returns a call's messages in created_date order
            // straight from the index.
            migrationBuilder.CreateIndex(
                name: "ix_call_activity_messages_call_id_created_date",
                table: "call_activity_messages",
                columns: new[] { "call_id", "created_date" });

            // This index serves filtering one call's messages by event_category.
            migrationBuilder.CreateIndex(
                name: "ix_call_activity_messages_call_id_event_category",
                table: "call_activity_messages",
                columns: new[] { "call_id", "event_category" });

            // This is the id plus tenant_code index given to every new table.
            migrationBuilder.CreateIndex(
                name: "ix_call_activity_messages_id_tenant_code",
                table: "call_activity_messages",
                columns: new[] { "id", "tenant_code" });

            // This index serves finding a message's replies, and the SetNull when a parent message
            // is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_call_activity_messages_parent_message_id",
                table: "call_activity_messages",
                column: "parent_message_id");

            // This table holds AI analysis per call log. generated_at_utc and overall_sentiment
            // are non-null, and the other scores may be null. No check constraint bounds the
            // percentage or score columns, so the database accepts any double value.
            // secondary_topics and risk_flags must be valid JSON. processing_time_ms is a 32-bit
            // integer.
            migrationBuilder.CreateTable(
                name: "call_ai_insights",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    overall_sentiment = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    sentiment_score = table.Column<double>(type: "double precision", nullable: true),
                    confidence_score = table.Column<double>(type: "double precision", nullable: true),
                    primary_topic = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: true),
                    secondary_topics = table.Column<string>(type: "jsonb", nullable: true),
                    summary_short = table.Column<string>(type: "text", maxLength: 500, nullable: true),
                    summary_detailed = table.Column<string>(type: "text", nullable: true),
                    risk_flags = table.Column<string>(type: "jsonb", nullable: true),
                    agent_talk_time_percent = table.Column<double>(type: "double precision", nullable: true),
                    customer_talk_time_percent = table.Column<double>(type: "double precision", nullable: true),
                    silence_percent = table.Column<double>(type: "double precision", nullable: true),
                    generated_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    model_version = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    processing_time_ms = table.Column<int>(type: "integer", nullable: true),
                    raw_response_json = table.Column<string>(type: "text", nullable: true),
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
                    // The primary key is the uuid id. The unique index below adds the one-per-call
                    // rule.
                    table.PrimaryKey("pk_call_ai_insights", x => x.id);
                    // Cascade means that deleting a call log deletes its insight row.
                    table.ForeignKey(
                        name: "fk_call_ai_insights_call_logs_call_id",
                        column: x => x.call_id,
                        principalTable: "call_logs",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Unique on call_id, so a call has at most one insight row. A second insert for the
            // same call is rejected, and a writer has to update the existing row instead.
            migrationBuilder.CreateIndex(
                name: "ix_call_ai_insights_call_id",
                table: "call_ai_insights",
                column: "call_id",
                unique: true);

            // This index serves time-based queries on generated_at_utc across all tenants.
            migrationBuilder.CreateIndex(
                name: "ix_call_ai_insights_generated_at_utc",
                table: "call_ai_insights",
                column: "generated_at_utc");

            // This is the id plus tenant_code index given to every new table.
            migrationBuilder.CreateIndex(
                name: "ix_call_ai_insights_id_tenant_code",
                table: "call_ai_insights",
                columns: new[] { "id", "tenant_code" });

            // This index serves counting or filtering a tenant's calls by overall sentiment.
            migrationBuilder.CreateIndex(
                name: "ix_call_ai_insights_tenant_code_overall_sentiment",
                table: "call_ai_insights",
                columns: new[] { "tenant_code", "overall_sentiment" });

            // This index serves grouping a tenant's insights by primary_topic. Rows with a null
            // primary_topic are stored in the index as well.
            migrationBuilder.CreateIndex(
                name: "ix_call_ai_insights_tenant_code_primary_topic",
                table: "call_ai_insights",
                columns: new[] { "tenant_code", "primary_topic" });

            // Each row is one coaching tip on a call. tip_type, source, severity and title are
            // non-null, and is_acknowledged has no default, so every insert must supply all of
            // them. related_start_time_ms and related_end_time_ms share the 32-bit limit of about
            // 24.8 days.
            migrationBuilder.CreateTable(
                name: "call_coaching_tips",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    agent_id = table.Column<string>(type: "text", nullable: true),
                    tip_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    source = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    severity = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    title = table.Column<string>(type: "character varying(200)", maxLength: 200, nullable: false),
                    description = table.Column<string>(type: "text", nullable: true),
                    selected_text = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    transcript_segment_id = table.Column<string>(type: "character varying(100)", maxLength: 100, nullable: true),
                    related_start_time_ms = table.Column<int>(type: "integer", nullable: true),
                    related_end_time_ms = table.Column<int>(type: "integer", nullable: true),
                    is_acknowledged = table.Column<bool>(type: "boolean", nullable: false),
                    acknowledged_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    acknowledged_by_agent_id = table.Column<string>(type: "text", nullable: true),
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
                    // The primary key is the uuid id. A call can hold many tips.
                    table.PrimaryKey("pk_call_coaching_tips", x => x.id);
                    // Cascade means that deleting a call log deletes all of its coaching tips.
                    table.ForeignKey(
                        name: "fk_call_coaching_tips_call_logs_call_id",
                        column: x => x.call_id,
                        principalTable: "call_logs",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // Deleting a user keeps the tips that user acknowledged, with
                    // acknowledged_by_agent_id cleared.
                    table.ForeignKey(
                        name: "fk_call_coaching_tips_users_acknowledged_by_agent_id",
                        column: x => x.acknowledged_by_agent_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                    // Deleting the coached user keeps the tips too, with agent_id cleared. A tip
                    // can end up with both user columns null.
                    table.ForeignKey(
                        name: "fk_call_coaching_tips_users_agent_id",
                        column: x => x.agent_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.SetNull);
                });

            // This index serves the SetNull on acknowledged_by_agent_id when a user is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_call_coaching_tips_acknowledged_by_agent_id",
                table: "call_coaching_tips",
                column: "acknowledged_by_agent_id");

            // This index serves finding one agent's tips by acknowledgement state, for example the
            // ones not yet acknowledged.
            migrationBuilder.CreateIndex(
                name: "ix_call_coaching_tips_agent_id_is_acknowledged",
                table: "call_coaching_tips",
                columns: new[] { "agent_id", "is_acknowledged" });

            // This index serves filtering one agent's tips by tip_type. Its leading agent_id
            // column also serves the SetNull on user deletion.
            migrationBuilder.CreateIndex(
                name: "ix_call_coaching_tips_agent_id_tip_type",
                table: "call_coaching_tips",
                columns: new[] { "agent_id", "tip_type" });

            // This index serves the Cascade from call_logs and listing a call's tips.
            migrationBuilder.CreateIndex(
                name: "ix_call_coaching_tips_call_id",
                table: "call_coaching_tips",
                column: "call_id");

            // This is the id plus tenant_code index given to every new table.
            migrationBuilder.CreateIndex(
                name: "ix_call_coaching_tips_id_tenant_code",
                table: "call_coaching_tips",
                columns: new[] { "id", "tenant_code" });

            // This index serves filtering a tenant's tips by source.
            migrationBuilder.CreateIndex(
                name: "ix_call_coaching_tips_tenant_code_source",
                table: "call_coaching_tips",
                columns: new[] { "tenant_code", "source" });

            // This index serves filtering a tenant's tips by type, and then by severity within
            // that type.
            migrationBuilder.CreateIndex(
                name: "ix_call_coaching_tips_tenant_code_tip_type_severity",
                table: "call_coaching_tips",
                columns: new[] { "tenant_code", "tip_type", "severity" });

            // Each row puts a user, a party or a bare phone number on a call. call_role, chat_role
            // and participant_type are stored as integers, while the other tables in this
            // migration store comparable fields as strings. joined_at_utc is non-null, and
            // left_at_utc stays null until it is set.
            migrationBuilder.CreateTable(
                name: "call_participants",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    is_call_participant = table.Column<bool>(type: "boolean", nullable: false),
                    call_role = table.Column<int>(type: "integer", nullable: false),
                    chat_role = table.Column<int>(type: "integer", nullable: false),
                    participant_type = table.Column<int>(type: "integer", nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    party_id = table.Column<Guid>(type: "uuid", nullable: true),
                    phone_number = table.Column<string>(type: "text", nullable: true),
                    display_name = table.Column<string>(type: "text", nullable: true),
                    is_chat_participant = table.Column<bool>(type: "boolean", nullable: false),
                    joined_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    left_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    added_by_user_id = table.Column<string>(type: "text", nullable: true),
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
                    // The primary key is the uuid id. Nothing here stops the same user or party
                    // from appearing on one call more than once.
                    table.PrimaryKey("pk_call_participants", x => x.id);
                    // Cascade means that deleting a call log deletes its participant rows.
                    table.ForeignKey(
                        name: "fk_call_participants_call_logs_call_id",
                        column: x => x.call_id,
                        principalTable: "call_logs",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                    // No onDelete is given, so the key uses the default no-action rule. A party
                    // still named by a participant row cannot be deleted, and that also stops the
                    // Cascade to its phones and links from running.
                    table.ForeignKey(
                        name: "fk_call_participants_parties_party_id",
                        column: x => x.party_id,
                        principalTable: "parties",
                        principalColumn: "id");
                    // This key has the same default rule: a user who added any participant cannot
                    // be deleted while that row remains.
                    table.ForeignKey(
                        name: "fk_call_participants_users_added_by_user_id",
                        column: x => x.added_by_user_id,
                        principalTable: "users",
                        principalColumn: "id");
                    // A user who is a participant also blocks their own deletion until the
                    // participant row is removed or its user_id is cleared.
                    table.ForeignKey(
                        name: "fk_call_participants_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id");
                });

            // This index lets the no-action check on user deletion find rows by added_by_user_id
            // quickly.
            migrationBuilder.CreateIndex(
                name: "ix_call_participants_added_by_user_id",
                table: "call_participants",
                column: "added_by_user_id");

            // This index serves listing a call's participants and the Cascade from call_logs.
            migrationBuilder.CreateIndex(
                name: "ix_call_participants_call_id",
                table: "call_participants",
                column: "call_id");

            // This index serves the no-action check run when a party is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_call_participants_party_id",
                table: "call_participants",
                column: "party_id");

            // This index serves the no-action check run when a user is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_call_participants_user_id",
                table: "call_participants",
                column: "user_id");

            // Each row holds one recording per call log. file_size_bytes is bigint, so files over
            // 2,147,483,647 bytes (2 GiB) fit, while duration_seconds is a 32-bit integer.
            // recording_url and status are non-null. The phone and mic URLs and the transcription
            // fields may be null.
            migrationBuilder.CreateTable(
                name: "call_recordings",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    phone_recording_url = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    mic_recording_url = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    duration_seconds = table.Column<int>(type: "integer", nullable: false),
                    file_size_bytes = table.Column<long>(type: "bigint", nullable: false),
                    has_transcription = table.Column<bool>(type: "boolean", nullable: false),
                    transcription_language = table.Column<string>(type: "character varying(10)", maxLength: 10, nullable: true),
                    transcription_word_count = table.Column<int>(type: "integer", nullable: true),
                    transcription_provider = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    recording_url = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: false),
                    status = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    processed_at_utc = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    processing_error = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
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
                    // The primary key is the uuid id. The unique index below limits this table to
                    // one recording per call.
                    table.PrimaryKey("pk_call_recordings", x => x.id);
                    // Cascade means that deleting a call log deletes its recording row.
                    table.ForeignKey(
                        name: "fk_call_recordings_call_logs_call_id",
                        column: x => x.call_id,
                        principalTable: "call_logs",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // Unique on call_id, so a second recording row for the same call is rejected.
            migrationBuilder.CreateIndex(
                name: "ix_call_recordings_call_id",
                table: "call_recordings",
                column: "call_id",
                unique: true);

            // This is the id plus tenant_code index given to every new table.
            migrationBuilder.CreateIndex(
                name: "ix_call_recordings_id_tenant_code",
                table: "call_recordings",
                columns: new[] { "id", "tenant_code" });

            // This index serves finding a tenant's recordings with or without a transcription.
            migrationBuilder.CreateIndex(
                name: "ix_call_recordings_tenant_code_has_transcription",
                table: "call_recordings",
                columns: new[] { "tenant_code", "has_transcription" });

            // This index serves finding a tenant's recordings in a given processing status.
            migrationBuilder.CreateIndex(
                name: "ix_call_recordings_tenant_code_status",
                table: "call_recordings",
                columns: new[] { "tenant_code", "status" });

            // call_id here is non-null uuid but has no foreign key, so the database does not check
            // that it names a call log. call_log_id is the column that is keyed to call_logs.
            // bookmark_event_id is nullable, so an action can exist without an event. fields must
            // be valid JSON.
            migrationBuilder.CreateTable(
                name: "bookmark_event_actions",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    bookmark_event_id = table.Column<Guid>(type: "uuid", nullable: true),
                    call_id = table.Column<Guid>(type: "uuid", nullable: false),
                    action_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    status = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    action_description = table.Column<string>(type: "text", nullable: true),
                    content = table.Column<string>(type: "text", nullable: true),
                    s_object_type = table.Column<string>(type: "text", nullable: true),
                    fields = table.Column<string>(type: "jsonb", nullable: true),
                    rationale = table.Column<string>(type: "text", nullable: true),
                    transcript_quote = table.Column<string>(type: "text", nullable: true),
                    is_completed = table.Column<bool>(type: "boolean", nullable: false),
                    external_record_id = table.Column<string>(type: "text", nullable: true),
                    completed_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    error_message = table.Column<string>(type: "text", nullable: true),
                    call_log_id = table.Column<Guid>(type: "uuid", nullable: true),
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
                    // The primary key is the uuid id. The key to bookmark_events is added after
                    // the table, further down.
                    table.PrimaryKey("pk_bookmark_event_actions", x => x.id);
                    // No onDelete is given, so the default no-action rule applies. Deleting a call
                    // log fails while an action still names it in call_log_id, unless that same
                    // delete removes the action through the Cascade from call_logs to
                    // bookmark_events to these actions.
                    table.ForeignKey(
                        name: "fk_bookmark_event_actions_call_logs_call_log_id",
                        column: x => x.call_log_id,
                        principalTable: "call_logs",
                        principalColumn: "id");
                });

            // This index serves filtering actions by action_type across all tenants.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_event_actions_action_type",
                table: "bookmark_event_actions",
                column: "action_type");

            // This index serves the Cascade from bookmark_events and listing an event's actions.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_event_actions_bookmark_event_id",
                table: "bookmark_event_actions",
                column: "bookmark_event_id");

            // This index serves the no-action check on call log deletion and lookups by
            // call_log_id.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_event_actions_call_log_id",
                table: "bookmark_event_actions",
                column: "call_log_id");

            // This is the id plus tenant_code index given to every new table.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_event_actions_id_tenant_code",
                table: "bookmark_event_actions",
                columns: new[] { "id", "tenant_code" });

            // This index serves splitting actions into completed and not completed.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_event_actions_is_completed",
                table: "bookmark_event_actions",
                column: "is_completed");

            // This index serves filtering actions by status.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_event_actions_status",
                table: "bookmark_event_actions",
                column: "status");

            // bookmark_events.id is uuid by this point, so the key can join it. Cascade means that
            // deleting an event deletes its actions. Actions whose bookmark_event_id is null are
            // not affected.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_event_actions_bookmark_events_bookmark_event_id",
                table: "bookmark_event_actions",
                column: "bookmark_event_id",
                principalTable: "bookmark_events",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // Each row holds counters for one rule, action type and date. The counters and
            // completion_rate are non-null with no default, so every insert must supply them. date
            // is a timestamp with time zone, not a calendar date.
            migrationBuilder.CreateTable(
                name: "daily_bookmark_action_usages",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    bookmark_rule_id = table.Column<Guid>(type: "uuid", nullable: false),
                    action_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    total_triggered = table.Column<int>(type: "integer", nullable: false),
                    completed = table.Column<int>(type: "integer", nullable: false),
                    pending = table.Column<int>(type: "integer", nullable: false),
                    overdue = table.Column<int>(type: "integer", nullable: false),
                    cancelled = table.Column<int>(type: "integer", nullable: false),
                    completion_rate = table.Column<double>(type: "double precision", nullable: false),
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
                    // The primary key is the uuid id. The unique index below is what keeps rows
                    // from repeating.
                    table.PrimaryKey("pk_daily_bookmark_action_usages", x => x.id);
                    // Cascade means that deleting a rule deletes its daily action usage rows.
                    table.ForeignKey(
                        name: "fk_daily_bookmark_action_usages_bookmark_rules_bookmark_rule_id",
                        column: x => x.bookmark_rule_id,
                        principalTable: "bookmark_rules",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index serves the Cascade from bookmark_rules and per-rule lookups.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_action_usages_bookmark_rule_id",
                table: "daily_bookmark_action_usages",
                column: "bookmark_rule_id");

            // This index serves date-range queries across rules and tenants.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_action_usages_date",
                table: "daily_bookmark_action_usages",
                column: "date");

            // This index serves a tenant's usage grouped or filtered by action_type.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_action_usages_tenant_code_action_type",
                table: "daily_bookmark_action_usages",
                columns: new[] { "tenant_code", "action_type" });

            // This index serves a tenant's usage for one rule. It is also the leading part of the
            // unique index below.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_action_usages_tenant_code_bookmark_rule_id",
                table: "daily_bookmark_action_usages",
                columns: new[] { "tenant_code", "bookmark_rule_id" });

            // Uniqueness is on the exact timestamp. Two rows for the same tenant, rule and action,
            // one at midnight and one at noon of the same day, are different keys and are both
            // accepted. Rows with a null tenant_code never collide with each other.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_action_usages_tenant_code_bookmark_rule_id_a",
                table: "daily_bookmark_action_usages",
                columns: new[] { "tenant_code", "bookmark_rule_id", "action_type", "date" },
                unique: true);

            // Each row holds per-day trigger counts for one rule. bookmark_rule_id is uuid, which
            // matches bookmark_rules.id after the cast above. All four counters are non-null and
            // have no default.
            migrationBuilder.CreateTable(
                name: "daily_bookmark_usages",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    bookmark_rule_id = table.Column<Guid>(type: "uuid", nullable: false),
                    date = table.Column<DateTime>(type: "timestamp with time zone", nullable: false),
                    trigger_count = table.Column<int>(type: "integer", nullable: false),
                    unique_call_count = table.Column<int>(type: "integer", nullable: false),
                    agent_channel_count = table.Column<int>(type: "integer", nullable: false),
                    customer_channel_count = table.Column<int>(type: "integer", nullable: false),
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
                    // The primary key is the uuid id. The unique index below limits rows to one
                    // per tenant, rule and timestamp.
                    table.PrimaryKey("pk_daily_bookmark_usages", x => x.id);
                    // Cascade means that deleting a rule deletes its daily usage rows.
                    table.ForeignKey(
                        name: "fk_daily_bookmark_usages_bookmark_rules_bookmark_rule_id",
                        column: x => x.bookmark_rule_id,
                        principalTable: "bookmark_rules",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index serves the Cascade from bookmark_rules.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_usages_bookmark_rule_id",
                table: "daily_bookmark_usages",
                column: "bookmark_rule_id");

            // This index serves date-range queries across rules.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_usages_date",
                table: "daily_bookmark_usages",
                column: "date");

            // This index serves listing a tenant's usage rows.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_usages_tenant_code",
                table: "daily_bookmark_usages",
                column: "tenant_code");

            // This index serves a tenant's usage for one rule.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_usages_tenant_code_bookmark_rule_id",
                table: "daily_bookmark_usages",
                columns: new[] { "tenant_code", "bookmark_rule_id" });

            // Just as for the action usages, date is a full timestamp, so uniqueness holds per
            // exact instant rather than per calendar day. Rows with a null tenant_code never
            // collide.
            migrationBuilder.CreateIndex(
                name: "ix_daily_bookmark_usages_tenant_code_bookmark_rule_id_date",
                table: "daily_bookmark_usages",
                columns: new[] { "tenant_code", "bookmark_rule_id", "date" },
                unique: true);

            // target_type and target_id are plain strings with no foreign key, so a note can name
            // any kind of record without the database checking that the record exists.
            // author_user_id is non-null and capped at 128 characters. body is non-null text.
            migrationBuilder.CreateTable(
                name: "target_notes",
                columns: table => new
                {
                    id = table.Column<Guid>(type: "uuid", nullable: false),
                    author_user_id = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    target_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    target_id = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    body = table.Column<string>(type: "text", nullable: false),
                    remote_id = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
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
                    // The primary key is the uuid id. A target can carry any number of notes.
                    table.PrimaryKey("pk_target_notes", x => x.id);
                    // Restrict means a user who wrote notes cannot be deleted while those notes
                    // remain. SetNull could not work here, because author_user_id is non-null.
                    table.ForeignKey(
                        name: "fk_target_notes_users_author_user_id",
                        column: x => x.author_user_id,
                        principalTable: "users",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Restrict);
                });

            // This index serves the Restrict check on user deletion and listing an author's notes.
            migrationBuilder.CreateIndex(
                name: "ix_target_notes_author_user_id",
                table: "target_notes",
                column: "author_user_id");

            // This index serves listing one author's notes within a tenant.
            migrationBuilder.CreateIndex(
                name: "ix_target_notes_tenant_code_author_user_id",
                table: "target_notes",
                columns: new[] { "tenant_code", "author_user_id" });

            // This index serves finding all notes on one target within a tenant, matching on both
            // target_type and target_id.
            migrationBuilder.CreateIndex(
                name: "ix_target_notes_tenant_code_target_type_target_id",
                table: "target_notes",
                columns: new[] { "tenant_code", "target_type", "target_id" });

            // This key is added only now, after call_logs exists. PostgreSQL checks existing rows
            // when adding it, and call_logs was just created empty, so any bookmark_events row
            // with a non-null call_id makes this step fail. Cascade means that deleting a call log
            // then deletes its bookmark events, and through them their actions.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_events_call_logs_call_id",
                table: "bookmark_events",
                column: "call_id",
                principalTable: "call_logs",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);

            // With converted_to_rule_id pointing the other way, bookmark_rules and
            // bookmark_rule_suggestions now reference each other. That is why Down removes this
            // key before either id column changes type. SetNull means that deleting a suggestion
            // clears ai_suggestion_id on its rule.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_rules_bookmark_rule_suggestions_ai_suggestion_id",
                table: "bookmark_rules",
                column: "ai_suggestion_id",
                principalTable: "bookmark_rule_suggestions",
                principalColumn: "id",
                onDelete: ReferentialAction.SetNull);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // bookmark_events outlives Down, but call_logs is dropped. PostgreSQL will not drop a
            // table that another table's key still references, so this key has to go before the
            // table drops below.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_events_call_logs_call_id",
                table: "bookmark_events");

            // bookmark_rules.ai_suggestion_id and bookmark_rule_suggestions.id are cast back to
            // text below, so this key comes off first. No later step of Down adds it again, so
            // after Down that column has no key.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_rules_bookmark_rule_suggestions_ai_suggestion_id",
                table: "bookmark_rules");

            // Tables are dropped children first. bookmark_event_actions references call_logs
            // through call_log_id, so it must go before call_logs.
            migrationBuilder.DropTable(
                name: "bookmark_event_actions");

            // call_activity_messages references call_logs, itself and bookmark_events. Dropping it
            // removes all three keys, and bookmark_events stays.
            migrationBuilder.DropTable(
                name: "call_activity_messages");

            // call_ai_insights references only call_logs, through its Cascade key.
            migrationBuilder.DropTable(
                name: "call_ai_insights");

            // call_coaching_tips references call_logs and users. The users table stays.
            migrationBuilder.DropTable(
                name: "call_coaching_tips");

            // call_participants references call_logs, parties and users, so it must be dropped
            // before both call_logs and parties.
            migrationBuilder.DropTable(
                name: "call_participants");

            // call_recordings is dropped before call_logs, which it references.
            migrationBuilder.DropTable(
                name: "call_recordings");

            // daily_bookmark_action_usages references only bookmark_rules, which stays. Dropping
            // it discards all of its counters.
            migrationBuilder.DropTable(
                name: "daily_bookmark_action_usages");

            // daily_bookmark_usages also references only bookmark_rules, so its place in the drop
            // order is free. Dropping it discards its counters.
            migrationBuilder.DropTable(
                name: "daily_bookmark_usages");

            // external_links references parties, so it must be dropped before parties.
            migrationBuilder.DropTable(
                name: "external_links");

            // party_phones references parties as well. Its unique index goes with the table.
            migrationBuilder.DropTable(
                name: "party_phones");

            // call_logs can be dropped only now, once every table that pointed at it is gone and
            // the bookmark_events key was removed at the start of Down.
            migrationBuilder.DropTable(
                name: "call_logs");

            // parties goes last among the new tables, because call_logs, call_participants,
            // party_phones and external_links all referenced it. Its self-referencing key goes
            // with it.
            migrationBuilder.DropTable(
                name: "parties");

            // This index is dropped before ai_suggestion_id changes type, and is recreated further
            // down as a non-unique index.
            migrationBuilder.DropIndex(
                name: "ix_bookmark_rules_ai_suggestion_id",
                table: "bookmark_rules");

            // The category index is removed before the column it covers.
            migrationBuilder.DropIndex(
                name: "ix_bookmark_events_category",
                table: "bookmark_events");

            // Dropping category deletes every stored value in it.
            migrationBuilder.DropColumn(
                name: "category",
                table: "bookmark_events");

            // Dropping source deletes its values too. Up would add the column back filled from its
            // default.
            migrationBuilder.DropColumn(
                name: "source",
                table: "bookmark_events");

            // Handle FK constraints manually before altering column types
            // team_bookmark_rules FK
            migrationBuilder.Sql("ALTER TABLE team_bookmark_rules DROP CONSTRAINT IF EXISTS fk_team_bookmark_rules_bookmark_rules_bookmark_rule_id;", suppressTransaction: false);

            // bookmark_rule_suggestions FK
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_suggestions DROP CONSTRAINT IF EXISTS fk_bookmark_rule_suggestions_bookmark_rules_converted_to_rule_;", suppressTransaction: false);

            // bookmark_rule_actions FK
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_actions DROP CONSTRAINT IF EXISTS fk_bookmark_rule_actions_bookmark_rules_rule_id;", suppressTransaction: false);

            // Drop bookmark_events FK
            migrationBuilder.Sql("ALTER TABLE bookmark_events DROP CONSTRAINT IF EXISTS fk_bookmark_events_bookmark_rules_rule_id;", suppressTransaction: false);

            // bookmark_creation_answers FK
            migrationBuilder.Sql("ALTER TABLE bookmark_creation_answers DROP CONSTRAINT IF EXISTS fk_bookmark_creation_answers_bookmark_creation_questions_quest;", suppressTransaction: false);

            // Now alter the column types
            migrationBuilder.Sql("ALTER TABLE user_devices ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // uuid to text always succeeds, so unlike Up's casts this step cannot fail on data.
            // Each value becomes the lower-case, hyphenated 36-character form.
            migrationBuilder.Sql("ALTER TABLE refresh_tokens ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // app_versions.id goes back to text, with no key change needed in this migration.
            migrationBuilder.Sql("ALTER TABLE app_versions ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // bookmark_rules.id is the target of the keys dropped just above. They stay off until
            // every related column is text again, so no key spans the two types partway through.
            migrationBuilder.Sql("ALTER TABLE bookmark_rules ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // bookmark_rule_suggestions.id goes back to text before converted_to_rule_id and
            // ai_suggestion_id do.
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_suggestions ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // bookmark_creation_questions.id must be text again before its answers' key is
            // re-added below.
            migrationBuilder.Sql("ALTER TABLE bookmark_creation_questions ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // team_bookmark_rules.bookmark_rule_id changes type to match bookmark_rules.id for the
            // re-added Cascade key.
            migrationBuilder.Sql("ALTER TABLE team_bookmark_rules ALTER COLUMN bookmark_rule_id TYPE text USING bookmark_rule_id::text;", suppressTransaction: false);

            // Null converted_to_rule_id values stay null through the cast.
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_suggestions ALTER COLUMN converted_to_rule_id TYPE text USING converted_to_rule_id::text;", suppressTransaction: false);

            // Null ai_suggestion_id values stay null. Values shared by several rules are allowed
            // again once the index is recreated as non-unique.
            migrationBuilder.Sql("ALTER TABLE bookmark_rules ALTER COLUMN ai_suggestion_id TYPE text USING ai_suggestion_id::text;", suppressTransaction: false);

            // bookmark_rule_actions.rule_id must match bookmark_rules.id before its key returns.
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_actions ALTER COLUMN rule_id TYPE text USING rule_id::text;", suppressTransaction: false);

            // bookmark_events.rule_id goes back to text before the events' rule key is re-added
            // with raw SQL.
            migrationBuilder.Sql("ALTER TABLE bookmark_events ALTER COLUMN rule_id TYPE text USING rule_id::text;", suppressTransaction: false);

            // question_id goes back to text to match the questions' id for the re-added Cascade
            // key.
            migrationBuilder.Sql("ALTER TABLE bookmark_creation_answers ALTER COLUMN question_id TYPE text USING question_id::text;", suppressTransaction: false);

            // team_bookmark_rules.id goes back to text. No key in this migration points at it.
            migrationBuilder.Sql("ALTER TABLE team_bookmark_rules ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // bookmark_rule_actions.id goes back to text, independently of the other casts.
            migrationBuilder.Sql("ALTER TABLE bookmark_rule_actions ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // call_id goes back to text so that the last step of Down can point it at call_records
            // again.
            migrationBuilder.Sql("ALTER TABLE bookmark_events ALTER COLUMN call_id TYPE text USING call_id::text;", suppressTransaction: false);

            // bookmark_events.id returns to text only after every table whose uuid key referenced
            // it has been dropped.
            migrationBuilder.Sql("ALTER TABLE bookmark_events ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // bookmark_creation_answers.id is the last column cast back before the re-added
            // columns and keys.
            migrationBuilder.Sql("ALTER TABLE bookmark_creation_answers ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // The default writes false into every existing row. The flags dropped by Up are not
            // recovered.
            migrationBuilder.AddColumn<bool>(
                name: "actions_executed",
                table: "bookmark_events",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // Every row gets null here. The timestamps dropped by Up are gone.
            migrationBuilder.AddColumn<DateTime>(
                name: "actions_executed_at",
                table: "bookmark_events",
                type: "timestamp with time zone",
                nullable: true);

            // legacy_bookmark_id comes back as nullable text, null in every row.
            migrationBuilder.AddColumn<string>(
                name: "legacy_bookmark_id",
                table: "bookmark_events",
                type: "text",
                nullable: true);

            // Re-add foreign key constraints
            // fk_team_bookmark_rules
            migrationBuilder.Sql(@"ALTER TABLE team_bookmark_rules ADD CONSTRAINT fk_team_bookmark_rules_bookmark_rules_bookmark_rule_id 
                FOREIGN KEY (bookmark_rule_id) REFERENCES bookmark_rules(id) ON DELETE CASCADE;", suppressTransaction: false);

            // fk_bookmark_rule_suggestions
            migrationBuilder.Sql(@"ALTER TABLE bookmark_rule_suggestions ADD CONSTRAINT fk_bookmark_rule_suggestions_bookmark_rules_converted_to_rule_ 
                FOREIGN KEY (converted_to_rule_id) REFERENCES bookmark_rules(id) ON DELETE SET NULL;", suppressTransaction: false);

            // fk_bookmark_rule_actions
            migrationBuilder.Sql(@"ALTER TABLE bookmark_rule_actions ADD CONSTRAINT fk_bookmark_rule_actions_bookmark_rules_rule_id 
                FOREIGN KEY (rule_id) REFERENCES bookmark_rules(id) ON DELETE CASCADE;", suppressTransaction: false);

            // Re-add fk_bookmark_events_bookmark_rules_rule_id
            migrationBuilder.Sql(@"ALTER TABLE bookmark_events ADD CONSTRAINT fk_bookmark_events_bookmark_rules_rule_id 
                FOREIGN KEY (rule_id) REFERENCES bookmark_rules(id) ON DELETE SET NULL;", suppressTransaction: false);

            // fk_bookmark_creation_answers
            migrationBuilder.Sql(@"ALTER TABLE bookmark_creation_answers ADD CONSTRAINT fk_bookmark_creation_answers_bookmark_creation_questions_quest 
                FOREIGN KEY (question_id) REFERENCES bookmark_creation_questions(id) ON DELETE CASCADE;", suppressTransaction: false);

            // This index is recreated without unique, so after Down several rules may hold the
            // same ai_suggestion_id.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rules_ai_suggestion_id",
                table: "bookmark_rules",
                column: "ai_suggestion_id");

            // This index is recreated over the column just re-added, in which every row currently
            // holds false.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_events_actions_executed",
                table: "bookmark_events",
                column: "actions_executed");

            // This is the last step of Down. call_records must exist with an id a text column can
            // reference, and every non-null call_id in bookmark_events must match one of its rows,
            // because PostgreSQL checks existing rows when it adds the key.
            migrationBuilder.AddForeignKey(
                name: "fk_bookmark_events_call_records_call_id",
                table: "bookmark_events",
                column: "call_id",
                principalTable: "call_records",
                principalColumn: "id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
