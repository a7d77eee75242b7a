#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    /// <inheritdoc />
    public partial class EntityV2MIgrations : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The call-log foreign key must go before call_logs is dropped, or PostgreSQL refuses
            // the DROP TABLE while bookmark_events still references it.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_events_call_logs_call_id",
                table: "bookmark_events");

            // This foreign key references bookmark_rule_suggestions.id, whose type changes below.
            // Dropping it first lets that column and ai_suggestion_id change type freely.
            migrationBuilder.DropForeignKey(
                name: "fk_bookmark_rules_bookmark_rule_suggestions_ai_suggestion_id",
                table: "bookmark_rules");

            // Dependent tables are dropped before call_logs and parties, the tables they
            // reference. Moving call_logs or parties earlier would fail on their remaining
            // references.
            migrationBuilder.DropTable(
                name: "bookmark_event_actions");

            migrationBuilder.DropTable(
                name: "call_activity_messages");

            migrationBuilder.DropTable(
                name: "call_ai_insights");

            migrationBuilder.DropTable(
                name: "call_coaching_tips");

            migrationBuilder.DropTable(
                name: "call_participants");

            migrationBuilder.DropTable(
                name: "call_recordings");

            migrationBuilder.DropTable(
                name: "daily_bookmark_action_usages");

            migrationBuilder.DropTable(
                name: "daily_bookmark_usages");

            migrationBuilder.DropTable(
                name: "daily_team_usages");

            migrationBuilder.DropTable(
                name: "daily_tenant_usages");

            migrationBuilder.DropTable(
                name: "daily_user_usages");

            migrationBuilder.DropTable(
                name: "external_links");

            migrationBuilder.DropTable(
                name: "party_phones");

            migrationBuilder.DropTable(
                name: "user_active_periods");

            // call_logs comes after every table that references it, and parties comes after
            // party_phones and call_logs.
            migrationBuilder.DropTable(
                name: "call_logs");

            migrationBuilder.DropTable(
                name: "parties");

            // The index on ai_suggestion_id is dropped here and recreated after the column becomes
            // text.
            migrationBuilder.DropIndex(
                name: "ix_bookmark_rules_ai_suggestion_id",
                table: "bookmark_rules");

            migrationBuilder.DropIndex(
                name: "ix_bookmark_events_category",
                table: "bookmark_events");

            migrationBuilder.DropColumn(
                name: "priority",
                table: "bookmark_rules");

            // The category index was dropped above, because PostgreSQL would otherwise drop it
            // along with this column.
            migrationBuilder.DropColumn(
                name: "category",
                table: "bookmark_events");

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

            // Each key column keeps its values as text through USING id::text, so rows survive the
            // type change. Example: a uuid key becomes the same characters stored as text.
            migrationBuilder.Sql("ALTER TABLE refresh_tokens ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE app_versions ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_rules ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_rule_suggestions ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_creation_questions ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // Referencing columns are converted to text as well, so they match the text keys they
            // point to. Otherwise the foreign keys re-added below would be rejected for mismatched
            // types.
            migrationBuilder.Sql("ALTER TABLE team_bookmark_rules ALTER COLUMN bookmark_rule_id TYPE text USING bookmark_rule_id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_rule_suggestions ALTER COLUMN converted_to_rule_id TYPE text USING converted_to_rule_id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_rules ALTER COLUMN ai_suggestion_id TYPE text USING ai_suggestion_id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_rule_actions ALTER COLUMN rule_id TYPE text USING rule_id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_events ALTER COLUMN rule_id TYPE text USING rule_id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_creation_answers ALTER COLUMN question_id TYPE text USING question_id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE team_bookmark_rules ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_rule_actions ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_events ALTER COLUMN call_id TYPE text USING call_id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_events ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            migrationBuilder.Sql("ALTER TABLE bookmark_creation_answers ALTER COLUMN id TYPE text USING id::text;", suppressTransaction: false);

            // The default of false fills existing rows, so the column can be NOT NULL on a table
            // that already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "actions_executed",
                table: "bookmark_events",
                type: "boolean",
                nullable: false,
                defaultValue: false);

            // This column is nullable and gets no default, so existing rows get NULL.
            migrationBuilder.AddColumn<DateTime>(
                name: "actions_executed_at",
                table: "bookmark_events",
                type: "timestamp with time zone",
                nullable: true);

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

            // The ai_suggestion_id index is rebuilt on the text column. No foreign key to
            // bookmark_rule_suggestions is restored here.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_rules_ai_suggestion_id",
                table: "bookmark_rules",
                column: "ai_suggestion_id");

            migrationBuilder.CreateIndex(
                name: "ix_bookmark_events_actions_executed",
                table: "bookmark_events",
                column: "actions_executed");

            // This foreign key needs call_records to exist with an id whose type matches
            // bookmark_events.call_id, which is now text. Existing call_id values must also match
            // rows in call_records, or the constraint is rejected.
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
