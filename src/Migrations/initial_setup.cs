/*
 * Creates the first PostgreSQL schema for CyvitixDbContext as an EF Core migration. Up builds
 * seventeen tables keyed by free-text ids, and most of them carry tenant_code, audit columns and
 * an is_deleted flag. The tables are created in dependency order, so every table a foreign key
 * names already exists. Each foreign key column gets its own index, and most tables also get a
 * lookup index that leads with id. Many nested values are stored as jsonb columns mapped to string
 * properties rather than as child tables. Down drops the same seventeen tables with dependents
 * first, so no drop is blocked by a foreign key still pointing at it.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using CYVITIX.Service.Datastore.Postgres;

#nullable disable

namespace CYVITIX.Service.Datastore.Postgres.Migrations
{
    [DbContext(typeof(CyvitixDbContext))]
    [Migration("20230720100000_initial_setup")]
    public partial class initial_setup : Migration
    {
        /// <summary>
        /// Creates the base tables. Columns and indexes that later migrations add are left to them, and
        /// those that later migrations drop are created here.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // teams comes first because seven later tables reference teams.id. EF Core applies a
            // migration's operations in one transaction by default, and PostgreSQL DDL is
            // transactional, so a failure anywhere in Up leaves none of these tables behind. In
            // teams, only id, device_type, enable_voicemail, outgoing_caller_id_type and
            // is_deleted are NOT NULL, and none of them has a database default, so an insert that
            // leaves one out fails. device_type and outgoing_caller_id_type are varchar(128): a
            // 129-character value raises an error instead of being cut, unless the extra
            // characters are all spaces.
            migrationBuilder.CreateTable(
                name: "teams",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    route = table.Column<string>(type: "text", nullable: true),
                    call_wait_music_url = table.Column<string>(type: "text", nullable: true),
                    device_type = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    enable_voicemail = table.Column<bool>(type: "boolean", nullable: false),
                    auto_attendant_message = table.Column<string>(type: "text", nullable: true),
                    auto_attendant_audio_url = table.Column<string>(type: "text", nullable: true),
                    colour = table.Column<string>(type: "text", nullable: true),
                    outgoing_caller_id_type = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    outgoing_phone_number_id = table.Column<string>(type: "text", nullable: true),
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
                    // The primary key builds a unique B-tree index named pk_teams. id has no
                    // default, so the application must supply every id, and inserting an id that
                    // already exists fails.
                    table.PrimaryKey("pk_teams", x => x.id);
                });

            // This is a plain, non-unique composite index led by id. Because id is already unique,
            // it serves lookups on id, or on id together with tenant_code. A filter on tenant_code
            // alone cannot seek through its leading column. The same id-first pattern repeats on
            // most tables below.
            migrationBuilder.CreateIndex(
                name: "ix_teams_id_tenant_code",
                table: "teams",
                columns: new[] { "id", "tenant_code" });

            // users is the second principal table: call_events, call_records, hunt_group_members
            // and team_members all reference users.id. Ten of its columns are jsonb mapped to
            // strings, so the application serialises them. PostgreSQL rejects text that is not
            // valid JSON and stores a normalised form: whitespace and key order are lost, and
            // '{"a":1,"a":2}' is stored as {"a": 2}. display_number is varchar(25) NOT NULL with
            // no default, and available and deskphone_enabled are NOT NULL booleans that must be
            // given on every insert.
            migrationBuilder.CreateTable(
                name: "users",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    available = table.Column<bool>(type: "boolean", nullable: false),
                    license_type = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    role = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    display_name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                    first_name = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    last_name = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    email = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    username = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    auth_info = table.Column<string>(type: "jsonb", nullable: true),
                    preferences = table.Column<string>(type: "jsonb", nullable: true),
                    user_status = table.Column<string>(type: "jsonb", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    display_number = table.Column<string>(type: "character varying(25)", maxLength: 25, nullable: false),
                    deskphone_enabled = table.Column<bool>(type: "boolean", nullable: false),
                    photo_details = table.Column<string>(type: "jsonb", nullable: true),
                    organisation_details = table.Column<string>(type: "jsonb", nullable: true),
                    twilio_vo_ip_details = table.Column<string>(type: "jsonb", nullable: true),
                    availability_time_slots = table.Column<string>(type: "jsonb", nullable: true),
                    document_tray_info = table.Column<string>(type: "jsonb", nullable: true),
                    service_data = table.Column<string>(type: "jsonb", nullable: true),
                    service_limit = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    // pk_users is the target of four foreign keys. With no ON DELETE rule on any
                    // of them, a user row that is still referenced cannot be removed.
                    table.PrimaryKey("pk_users", x => x.id);
                });

            // The index is not unique, so it adds no rule beyond pk_users. It only affects query
            // plans, and every write that changes id or tenant_code also updates it.
            migrationBuilder.CreateIndex(
                name: "ix_users_id_tenant_code",
                table: "users",
                columns: new[] { "id", "tenant_code" });

            // accounts must exist before contacts, whose account_id points at accounts.id.
            // owner_id carries no foreign key, so the database accepts any text there without
            // checking it against users. remote_id here has no unique index, unlike
            // contacts.remote_id below.
            migrationBuilder.CreateTable(
                name: "accounts",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "text", nullable: true),
                    remote_id = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    web_site = table.Column<string>(type: "text", nullable: true),
                    owner_id = table.Column<string>(type: "text", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    industry = table.Column<string>(type: "text", nullable: true),
                    logo_url = table.Column<string>(type: "text", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key on accounts.id is the key that
                    // fk_contacts_accounts_account_id checks each non-null contacts.account_id
                    // against.
                    table.PrimaryKey("pk_accounts", x => x.id);
                });

            // This is the same id-first lookup index as on the other tables. It does not stop two
            // accounts from sharing a tenant_code or a name.
            migrationBuilder.CreateIndex(
                name: "ix_accounts_id_tenant_code",
                table: "accounts",
                columns: new[] { "id", "tenant_code" });

            // In campaigns, status is capped at 8 characters, while lead_allocation and
            // dialling_preference are capped at 12. All three are NOT NULL with no default, so a
            // 9-character status raises "value too long" on insert. assignees, call_list_ids and
            // contact_ids are jsonb, so the ids inside them are not checked by any foreign key.
            // Deleting a contact leaves its id in these documents.
            migrationBuilder.CreateTable(
                name: "campaigns",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    status = table.Column<string>(type: "character varying(8)", maxLength: 8, nullable: false),
                    assignees = table.Column<string>(type: "jsonb", nullable: true),
                    call_list_ids = table.Column<string>(type: "jsonb", nullable: true),
                    contact_ids = table.Column<string>(type: "jsonb", nullable: true),
                    documents = table.Column<string>(type: "jsonb", nullable: true),
                    lead_allocation = table.Column<string>(type: "character varying(12)", maxLength: 12, nullable: false),
                    dialling_preference = table.Column<string>(type: "character varying(12)", maxLength: 12, nullable: false),
                    scripts = table.Column<string>(type: "jsonb", nullable: true),
                    crm_document_list = table.Column<string>(type: "jsonb", nullable: true),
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
                    // pk_campaigns is referenced by call_events.campaign_id and
                    // call_records.campaign_id, and both use NO ACTION.
                    table.PrimaryKey("pk_campaigns", x => x.id);
                });

            // The same composite (id, tenant_code) index; tenant_code may be NULL here, and the
            // index still holds such rows.
            migrationBuilder.CreateIndex(
                name: "ix_campaigns_id_tenant_code",
                table: "campaigns",
                columns: new[] { "id", "tenant_code" });

            // bookmark_templates gives is_archived, is_system_defined and is_favorite a default of
            // false, so an INSERT that omits them stores false. is_deleted has no default and must
            // always be given. content is declared as text, which PostgreSQL stores without a
            // length check; the int.MaxValue maxLength adds none. description is limited to 2000
            // characters and name to 255, and name is NOT NULL. notify, actions and the three
            // trigger columns are jsonb.
            migrationBuilder.CreateTable(
                name: "bookmark_templates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: false),
                    bookmark_type = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: false),
                    notify = table.Column<string>(type: "jsonb", nullable: true),
                    actions = table.Column<string>(type: "jsonb", nullable: true),
                    triggers = table.Column<string>(type: "jsonb", nullable: true),
                    bookmark_triggers = table.Column<string>(type: "jsonb", nullable: true),
                    all_triggers = table.Column<string>(type: "jsonb", nullable: true),
                    colour = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    icon = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                    triggered_by = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    visibility = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    description = table.Column<string>(type: "character varying(2000)", maxLength: 2000, nullable: true),
                    content = table.Column<string>(type: "text", maxLength: 2147483647, nullable: true),
                    is_archived = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    is_system_defined = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
                    is_favorite = table.Column<bool>(type: "boolean", nullable: false, defaultValue: false),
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
                    // Only team_bookmark_templates references this key, through a nullable
                    // bookmark_template_id.
                    table.PrimaryKey("pk_bookmark_templates", x => x.id);
                });

            // A composite lookup index led by id; it places no limit on how many templates a
            // tenant may hold.
            migrationBuilder.CreateIndex(
                name: "ix_bookmark_templates_id_tenant_code",
                table: "bookmark_templates",
                columns: new[] { "id", "tenant_code" });

            // contacts comes after accounts because its constraint block adds a foreign key to
            // accounts. account_id is the only column here that the database checks. owner_id and
            // bulk_upload_id accept any text. contact_type is varchar(11) NOT NULL with no
            // default. address_information, gdpr_settings, social_info, custom_field and
            // scheduled_calls are jsonb, so their inner shape is not enforced by the schema, only
            // their JSON syntax.
            migrationBuilder.CreateTable(
                name: "contacts",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    remote_id = table.Column<string>(type: "text", nullable: true),
                    account_id = table.Column<string>(type: "text", nullable: true),
                    first_name = table.Column<string>(type: "text", nullable: true),
                    last_name = table.Column<string>(type: "text", nullable: true),
                    title = table.Column<string>(type: "text", nullable: true),
                    email = table.Column<string>(type: "text", nullable: true),
                    mobile_phone = table.Column<string>(type: "text", nullable: true),
                    phone = table.Column<string>(type: "text", nullable: true),
                    address_information = table.Column<string>(type: "jsonb", nullable: true),
                    owner_id = table.Column<string>(type: "text", nullable: true),
                    photo_url = table.Column<string>(type: "text", nullable: true),
                    contact_type = table.Column<string>(type: "character varying(11)", maxLength: 11, nullable: false),
                    gdpr_settings = table.Column<string>(type: "jsonb", nullable: true),
                    job_title = table.Column<string>(type: "text", nullable: true),
                    social_info = table.Column<string>(type: "jsonb", nullable: true),
                    last_called_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    bulk_upload_id = table.Column<string>(type: "text", nullable: true),
                    custom_field = table.Column<string>(type: "jsonb", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    scheduled_calls = table.Column<string>(type: "jsonb", nullable: true)
                },
                constraints: table =>
                {
                    // pk_contacts; no foreign key anywhere in this migration points at
                    // contacts.id, so contacts can be removed without touching other tables.
                    table.PrimaryKey("pk_contacts", x => x.id);
                    // No onDelete is passed, so EF Core uses ReferentialAction.NoAction. Deleting
                    // an account that still has contacts fails when the statement ends. A contact
                    // whose account_id is NULL is never checked. Inserting a contact whose
                    // non-null account_id matches no account also fails.
                    table.ForeignKey(
                        name: "fk_contacts_accounts_account_id",
                        column: x => x.account_id,
                        principalTable: "accounts",
                        principalColumn: "id");
                });

            // PostgreSQL does not index referencing columns on its own. This index keeps both the
            // lookup of an account's contacts and the NO ACTION check on account delete from
            // scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "ix_contacts_account_id",
                table: "contacts",
                column: "account_id");

            // This is a composite lookup led by id. It is separate from the unique index on
            // remote_id below and has no bearing on uniqueness.
            migrationBuilder.CreateIndex(
                name: "ix_contacts_id_tenant_code",
                table: "contacts",
                columns: new[] { "id", "tenant_code" });

            // remote_id is unique on its own, across every tenant. Two contacts with the same
            // non-null remote_id cannot both exist, even under different tenant_code values or
            // when one has is_deleted set. PostgreSQL treats NULLs as distinct in a unique index,
            // so any number of contacts may have a NULL remote_id.
            migrationBuilder.CreateIndex(
                name: "ix_contacts_remote_id",
                table: "contacts",
                column: "remote_id",
                unique: true);

            // team_hunt_groups needs teams to exist first. It must itself exist before
            // hunt_group_members, whose team_hunt_group_id points here. name, route and colour are
            // free text with no length cap.
            migrationBuilder.CreateTable(
                name: "team_hunt_groups",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    team_id = table.Column<string>(type: "text", nullable: true),
                    name = table.Column<string>(type: "text", nullable: true),
                    route = table.Column<string>(type: "text", nullable: true),
                    colour = table.Column<string>(type: "text", nullable: true),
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
                    // The primary key on team_hunt_groups.id is the target of
                    // fk_hunt_group_members_team_hunt_groups_team_hunt_group_id.
                    table.PrimaryKey("pk_team_hunt_groups", x => x.id);
                    // This uses the default NO ACTION rule: a team that still has hunt groups
                    // cannot be deleted. Because team_id is nullable, a group with no team is
                    // accepted and never checked.
                    table.ForeignKey(
                        name: "fk_team_hunt_groups_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id");
                });

            // A composite lookup led by id, the same as on the other tenant-tagged tables.
            migrationBuilder.CreateIndex(
                name: "ix_team_hunt_groups_id_tenant_code",
                table: "team_hunt_groups",
                columns: new[] { "id", "tenant_code" });

            // This indexes team_id for finding a team's hunt groups and for the NO ACTION check
            // when a team is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_team_hunt_groups_team_id",
                table: "team_hunt_groups",
                column: "team_id");

            // call_events references users and campaigns, so it follows both. It also precedes
            // call_event_outcomes and call_event_interactions, which cascade from it.
            // schedule_type, occurence_type and data_source are varchar(55) NOT NULL with no
            // default. contact_id has no foreign key, so an event may name a contact that does not
            // exist. recurrence_rule is plain text whose format the database never checks. The
            // four time columns are all nullable, and no constraint orders them against each
            // other.
            migrationBuilder.CreateTable(
                name: "call_events",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    schedule_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    campaign_id = table.Column<string>(type: "text", nullable: true),
                    contact_id = table.Column<string>(type: "text", nullable: true),
                    title = table.Column<string>(type: "text", nullable: true),
                    summary = table.Column<string>(type: "text", nullable: true),
                    recurrence_rule = table.Column<string>(type: "text", nullable: true),
                    occurence_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    data_source = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false),
                    first_event_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    last_event_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    call_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    call_time_end = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    remote_id = table.Column<string>(type: "text", nullable: true),
                    note = table.Column<string>(type: "text", nullable: true),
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
                    // The primary key on call_events.id is the key that both cascading child
                    // tables at the end of Up reference.
                    table.PrimaryKey("pk_call_events", x => x.id);
                    // NO ACTION toward campaigns: deleting a campaign that any call event still
                    // names fails. This includes events with is_deleted set, since the constraint
                    // does not look at that flag.
                    table.ForeignKey(
                        name: "fk_call_events_campaigns_campaign_id",
                        column: x => x.campaign_id,
                        principalTable: "campaigns",
                        principalColumn: "id");
                    // The same NO ACTION rule toward users: a user cannot be removed while a call
                    // event names them, unless user_id is first set to NULL.
                    table.ForeignKey(
                        name: "fk_call_events_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id");
                });

            // This serves the foreign key check on campaign delete and queries for a campaign's
            // events.
            migrationBuilder.CreateIndex(
                name: "ix_call_events_campaign_id",
                table: "call_events",
                column: "campaign_id");

            // This is a six-column index led by id. A query on user_id or campaign_id alone can
            // use the single-column indexes on either side of it instead. The name stops mid-word,
            // so any later migration that drops or renames the index must use this exact string.
            migrationBuilder.CreateIndex(
                name: "ix_call_events_id_tenant_code_remote_id_user_id_campaign_id_co",
                table: "call_events",
                columns: new[] { "id", "tenant_code", "remote_id", "user_id", "campaign_id", "contact_id" });

            // This serves the NO ACTION check when a user is deleted and lookups of a user's call
            // events.
            migrationBuilder.CreateIndex(
                name: "ix_call_events_user_id",
                table: "call_events",
                column: "user_id");

            // call_records references campaigns, teams and users, so it is created after all
            // three. contact_id has no foreign key. bookmarks, call_events and
            // conference_call_events are jsonb NOT NULL with no default, so every insert must
            // supply JSON for them, even just '[]'. The call_events column has no link to the
            // call_events table. is_conference_call, call_was_forwarded and call_was_diverted are
            // nullable booleans, each with three states. Most other descriptive columns are
            // unbounded text.
            migrationBuilder.CreateTable(
                name: "call_records",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    remote_id = table.Column<string>(type: "text", nullable: true),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    team_id = table.Column<string>(type: "text", nullable: true),
                    campaign_id = table.Column<string>(type: "text", nullable: true),
                    contact_id = table.Column<string>(type: "text", nullable: true),
                    call_direction = table.Column<string>(type: "text", nullable: true),
                    status = table.Column<string>(type: "text", nullable: true),
                    call_outcome = table.Column<string>(type: "text", nullable: true),
                    call_medium = table.Column<string>(type: "text", nullable: true),
                    called_via = table.Column<string>(type: "text", nullable: true),
                    customer_phone = table.Column<string>(type: "text", nullable: true),
                    call_target_type = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_conference_call = table.Column<bool>(type: "boolean", nullable: true),
                    conference_call_status = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    call_was_forwarded = table.Column<bool>(type: "boolean", nullable: true),
                    call_was_diverted = table.Column<bool>(type: "boolean", nullable: true),
                    call_record_wrap_up_status = table.Column<string>(type: "character varying(128)", maxLength: 128, nullable: true),
                    note = table.Column<string>(type: "jsonb", nullable: true),
                    recording_details = table.Column<string>(type: "jsonb", nullable: true),
                    transcription_details = table.Column<string>(type: "jsonb", nullable: true),
                    topic = table.Column<string>(type: "jsonb", nullable: true),
                    crm_link_data = table.Column<string>(type: "jsonb", nullable: true),
                    users_who_received_the_call = table.Column<string>(type: "jsonb", nullable: true),
                    sentiment_analysis = table.Column<string>(type: "jsonb", nullable: true),
                    emotion_analysis = table.Column<string>(type: "jsonb", nullable: true),
                    call_talk_time_analysis = table.Column<string>(type: "jsonb", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    created_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    modified_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    modified_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    deleted_date_time = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    action_items = table.Column<string>(type: "jsonb", nullable: true),
                    audit_events = table.Column<string>(type: "jsonb", nullable: true),
                    bookmarks = table.Column<string>(type: "jsonb", nullable: false),
                    call_events = table.Column<string>(type: "jsonb", nullable: false),
                    conference_call_events = table.Column<string>(type: "jsonb", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key on call_records.id; no table in this migration references
                    // it, so records can be removed freely.
                    table.PrimaryKey("pk_call_records", x => x.id);
                    // NO ACTION toward campaigns: a campaign named by any call record cannot be
                    // deleted.
                    table.ForeignKey(
                        name: "fk_call_records_campaigns_campaign_id",
                        column: x => x.campaign_id,
                        principalTable: "campaigns",
                        principalColumn: "id");
                    // NO ACTION toward teams; a record with a NULL team_id is not checked.
                    table.ForeignKey(
                        name: "fk_call_records_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id");
                    // NO ACTION toward users; this adds a fourth table that must be cleared before
                    // a user row can go.
                    table.ForeignKey(
                        name: "fk_call_records_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id");
                });

            // This supports the campaign foreign key check and per-campaign queries on
            // call_records.
            migrationBuilder.CreateIndex(
                name: "ix_call_records_campaign_id",
                table: "call_records",
                column: "campaign_id");

            // A composite lookup led by id, the same pattern as elsewhere.
            migrationBuilder.CreateIndex(
                name: "ix_call_records_id_tenant_code",
                table: "call_records",
                columns: new[] { "id", "tenant_code" });

            // This index keeps the NO ACTION check on team delete from scanning every call record.
            migrationBuilder.CreateIndex(
                name: "ix_call_records_team_id",
                table: "call_records",
                column: "team_id");

            // This index keeps the NO ACTION check on user delete from scanning every call record.
            migrationBuilder.CreateIndex(
                name: "ix_call_records_user_id",
                table: "call_records",
                column: "user_id");

            // hunt_group_members has foreign keys to both team_hunt_groups and users, so it comes
            // after both. No unique constraint covers (team_hunt_group_id, user_id), so the
            // database accepts the same pair more than once. is_owner is a nullable boolean, so it
            // can be true, false or NULL.
            migrationBuilder.CreateTable(
                name: "hunt_group_members",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    team_hunt_group_id = table.Column<string>(type: "text", nullable: true),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    role = table.Column<string>(type: "text", nullable: true),
                    is_owner = table.Column<bool>(type: "boolean", nullable: true),
                    colour = table.Column<string>(type: "text", nullable: true),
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
                    // The primary key on hunt_group_members.id; no other table points at it.
                    table.PrimaryKey("pk_hunt_group_members", x => x.id);
                    // NO ACTION: a hunt group with member rows cannot be deleted until those rows
                    // go or their team_hunt_group_id is set to NULL.
                    table.ForeignKey(
                        name: "fk_hunt_group_members_team_hunt_groups_team_hunt_group_id",
                        column: x => x.team_hunt_group_id,
                        principalTable: "team_hunt_groups",
                        principalColumn: "id");
                    // NO ACTION toward users: membership rows block deleting the user they name.
                    table.ForeignKey(
                        name: "fk_hunt_group_members_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id");
                });

            // A composite lookup led by id; tenant_code here is not checked against the parent
            // group's tenant_code.
            migrationBuilder.CreateIndex(
                name: "ix_hunt_group_members_id_tenant_code",
                table: "hunt_group_members",
                columns: new[] { "id", "tenant_code" });

            // This serves listing a group's members and the foreign key check when a group is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "ix_hunt_group_members_team_hunt_group_id",
                table: "hunt_group_members",
                column: "team_hunt_group_id");

            // This serves listing a user's group memberships and the check when a user is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_hunt_group_members_user_id",
                table: "hunt_group_members",
                column: "user_id");

            // team_bookmark_templates links teams to bookmark_templates through two nullable
            // foreign keys. order_index is an integer NOT NULL with no default and no uniqueness,
            // so the database keeps values neither distinct nor gap-free. Two rows for one team
            // may both have order_index 0.
            migrationBuilder.CreateTable(
                name: "team_bookmark_templates",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    team_id = table.Column<string>(type: "text", nullable: true),
                    bookmark_template_id = table.Column<string>(type: "text", nullable: true),
                    order_index = table.Column<int>(type: "integer", nullable: false),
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
                    // The primary key on team_bookmark_templates.id; the link row has its own id
                    // rather than a key made of its two foreign keys.
                    table.PrimaryKey("pk_team_bookmark_templates", x => x.id);
                    // NO ACTION toward bookmark_templates. The name stops mid-word, so a later
                    // DropForeignKey or rename must quote this exact string.
                    table.ForeignKey(
                        name: "fk_team_bookmark_templates_bookmark_templates_bookmark_templat",
                        column: x => x.bookmark_template_id,
                        principalTable: "bookmark_templates",
                        principalColumn: "id");
                    // NO ACTION toward teams: a team's template links must be removed before the
                    // team can be deleted.
                    table.ForeignKey(
                        name: "fk_team_bookmark_templates_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id");
                });

            // This serves finding which teams use a template and the check when a template is
            // deleted.
            migrationBuilder.CreateIndex(
                name: "ix_team_bookmark_templates_bookmark_template_id",
                table: "team_bookmark_templates",
                column: "bookmark_template_id");

            // A composite lookup led by id, consistent with the other tables.
            migrationBuilder.CreateIndex(
                name: "ix_team_bookmark_templates_id_tenant_code",
                table: "team_bookmark_templates",
                columns: new[] { "id", "tenant_code" });

            // This serves listing a team's templates and the check when a team is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_team_bookmark_templates_team_id",
                table: "team_bookmark_templates",
                column: "team_id");

            // team_documents holds one jsonb file value per row and a nullable team_id. The
            // database checks only the JSON syntax of file, not any keys inside it.
            migrationBuilder.CreateTable(
                name: "team_documents",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    team_id = table.Column<string>(type: "text", nullable: true),
                    file = table.Column<string>(type: "jsonb", nullable: true),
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
                    // The primary key on team_documents.id; nothing references it.
                    table.PrimaryKey("pk_team_documents", x => x.id);
                    // NO ACTION toward teams, so a team's documents block its deletion.
                    table.ForeignKey(
                        name: "fk_team_documents_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id");
                });

            // A composite lookup led by id.
            migrationBuilder.CreateIndex(
                name: "ix_team_documents_id_tenant_code",
                table: "team_documents",
                columns: new[] { "id", "tenant_code" });

            // This serves listing a team's documents and the check on team delete.
            migrationBuilder.CreateIndex(
                name: "ix_team_documents_team_id",
                table: "team_documents",
                column: "team_id");

            // team_members has foreign keys to teams and users, and the same user can appear in a
            // team more than once, since no unique index spans (team_id, user_id). order_index
            // follows the same rule as in team_bookmark_templates: it is required, has no default
            // and is not kept distinct. role is free text, and is_owner is nullable.
            migrationBuilder.CreateTable(
                name: "team_members",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    team_id = table.Column<string>(type: "text", nullable: true),
                    user_id = table.Column<string>(type: "text", nullable: true),
                    role = table.Column<string>(type: "text", nullable: true),
                    is_owner = table.Column<bool>(type: "boolean", nullable: true),
                    order_index = table.Column<int>(type: "integer", nullable: false),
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
                    // The primary key on team_members.id; no table references it.
                    table.PrimaryKey("pk_team_members", x => x.id);
                    // NO ACTION toward teams: member rows must be cleared before a team row is
                    // deleted.
                    table.ForeignKey(
                        name: "fk_team_members_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id");
                    // NO ACTION toward users, alongside the same rule from call_events,
                    // call_records and hunt_group_members.
                    table.ForeignKey(
                        name: "fk_team_members_users_user_id",
                        column: x => x.user_id,
                        principalTable: "users",
                        principalColumn: "id");
                });

            // A composite lookup led by id.
            migrationBuilder.CreateIndex(
                name: "ix_team_members_id_tenant_code",
                table: "team_members",
                columns: new[] { "id", "tenant_code" });

            // This serves listing a team's members and the team-delete check.
            migrationBuilder.CreateIndex(
                name: "ix_team_members_team_id",
                table: "team_members",
                column: "team_id");

            // This serves listing a user's teams and the user-delete check.
            migrationBuilder.CreateIndex(
                name: "ix_team_members_user_id",
                table: "team_members",
                column: "user_id");

            // In team_scripts, team_id is varchar(50) while teams.id is unbounded text. PostgreSQL
            // accepts a foreign key between the two types, but a team whose id is longer than 50
            // characters cannot have scripts: the insert fails on length before the key is
            // checked. script_body is declared as text with no enforced limit. description is
            // capped at 1000 characters and name at 255.
            migrationBuilder.CreateTable(
                name: "team_scripts",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    team_id = table.Column<string>(type: "character varying(50)", maxLength: 50, nullable: true),
                    name = table.Column<string>(type: "character varying(255)", maxLength: 255, nullable: true),
                    description = table.Column<string>(type: "character varying(1000)", maxLength: 1000, nullable: true),
                    script_body = table.Column<string>(type: "text", maxLength: 2147483647, nullable: true),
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
                    // The primary key on team_scripts.id; nothing references it.
                    table.PrimaryKey("pk_team_scripts", x => x.id);
                    // NO ACTION toward teams; a NULL team_id is allowed and skips the check.
                    table.ForeignKey(
                        name: "fk_team_scripts_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id");
                });

            // A composite lookup led by id.
            migrationBuilder.CreateIndex(
                name: "ix_team_scripts_id_tenant_code",
                table: "team_scripts",
                columns: new[] { "id", "tenant_code" });

            // This indexes the varchar(50) team_id for per-team queries and the team-delete check.
            migrationBuilder.CreateIndex(
                name: "ix_team_scripts_team_id",
                table: "team_scripts",
                column: "team_id");

            // team_voicemails uses its own audit columns (created_at, updated_at and the uploaded_
            // columns) rather than the created_ and modified_ set used elsewhere. team_id is NOT
            // NULL, so every voicemail must point at an existing team. file_url, uploaded_for,
            // is_active and is_deleted are also required with no defaults. uploaded_by and
            // uploaded_for are capped at 55 characters.
            migrationBuilder.CreateTable(
                name: "team_voicemails",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    file_name = table.Column<string>(type: "text", nullable: true),
                    file_url = table.Column<string>(type: "text", nullable: false),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    updated_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    team_id = table.Column<string>(type: "text", nullable: false),
                    is_active = table.Column<bool>(type: "boolean", nullable: false),
                    is_deleted = table.Column<bool>(type: "boolean", nullable: false),
                    uploaded_by = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    uploaded_at = table.Column<DateTime>(type: "timestamp with time zone", nullable: true),
                    uploaded_for = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: false)
                },
                constraints: table =>
                {
                    // The primary key on team_voicemails.id; no table references it.
                    table.PrimaryKey("pk_team_voicemails", x => x.id);
                    // NoAction is stated explicitly but matches the default used by the other
                    // foreign keys. Because team_id can never be NULL, a team's voicemail rows
                    // must be deleted before the team itself.
                    table.ForeignKey(
                        name: "fk_team_voicemails_teams_team_id",
                        column: x => x.team_id,
                        principalTable: "teams",
                        principalColumn: "id",
                        onDelete: ReferentialAction.NoAction);
                });

            // This three-column index is led by id, with team_id last. Per-team queries therefore
            // rely on the single-column index that follows.
            migrationBuilder.CreateIndex(
                name: "ix_team_voicemails_id_tenant_code_team_id",
                table: "team_voicemails",
                columns: new[] { "id", "tenant_code", "team_id" });

            // This serves per-team voicemail lookups and the check when a team is deleted.
            migrationBuilder.CreateIndex(
                name: "ix_team_voicemails_team_id",
                table: "team_voicemails",
                column: "team_id");

            // The outcomes and interactions of a call event; callEventJsonFields folds both into
            // jsonb columns on call_events and drops these tables.
            migrationBuilder.CreateTable(
                name: "call_event_outcomes",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    call_event_id = table.Column<string>(type: "text", nullable: false),
                    outcome = table.Column<string>(type: "text", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // This table has only created_date and no is_deleted, so rows here are removed
                    // by real deletes, including the cascade below.
                    table.PrimaryKey("pk_call_event_outcomes", x => x.id);
                    // Cascade: deleting a call_events row removes its outcome rows in the same
                    // statement. call_event_id is NOT NULL, so every outcome must belong to an
                    // existing event.
                    table.ForeignKey(
                        name: "fk_call_event_outcomes_call_events_call_event_id",
                        column: x => x.call_event_id,
                        principalTable: "call_events",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index lets the cascade, and lookups of an event's outcomes, find child rows
            // without a full scan.
            migrationBuilder.CreateIndex(
                name: "ix_call_event_outcomes_call_event_id",
                table: "call_event_outcomes",
                column: "call_event_id");

            // call_event_interactions mirrors call_event_outcomes column for column, with
            // interaction in place of outcome. It too depends on call_events existing first.
            migrationBuilder.CreateTable(
                name: "call_event_interactions",
                columns: table => new
                {
                    id = table.Column<string>(type: "text", nullable: false),
                    call_event_id = table.Column<string>(type: "text", nullable: false),
                    interaction = table.Column<string>(type: "text", nullable: true),
                    tenant_code = table.Column<string>(type: "character varying(55)", maxLength: 55, nullable: true),
                    created_date = table.Column<DateTime>(type: "timestamp with time zone", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key on call_event_interactions.id; nothing references it.
                    table.PrimaryKey("pk_call_event_interactions", x => x.id);
                    // Cascade: an event's interactions are deleted with it, and an interaction
                    // cannot exist without a matching call_events row.
                    table.ForeignKey(
                        name: "fk_call_event_interactions_call_events_call_event_id",
                        column: x => x.call_event_id,
                        principalTable: "call_events",
                        principalColumn: "id",
                        onDelete: ReferentialAction.Cascade);
                });

            // This index supports the cascade and per-event lookups on call_event_interactions.
            migrationBuilder.CreateIndex(
                name: "ix_call_event_interactions_call_event_id",
                table: "call_event_interactions",
                column: "call_event_id");
        }

        /// <summary>
        /// Down reverses Up by dropping tables only. PostgreSQL's DROP TABLE also removes that
        /// table's indexes and constraints, so no separate index or foreign key drops are needed.
        /// Tables are dropped so that each one goes only after every table referencing it.
        /// Reordering a drop ahead of a table that still references it would make the drop fail.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The two cascade children are dropped first because they reference call_events. This
            // drop expects the table to still be present when Down runs.
            migrationBuilder.DropTable(
                name: "call_event_interactions");

            // call_event_outcomes goes next, for the same reason: it references call_events, which
            // is dropped later.
            migrationBuilder.DropTable(
                name: "call_event_outcomes");

            // call_records references campaigns, teams and users, so it goes before all three.
            migrationBuilder.DropTable(
                name: "call_records");

            // contacts is dropped before accounts, the only table it references.
            migrationBuilder.DropTable(
                name: "contacts");

            // hunt_group_members goes before team_hunt_groups and users.
            migrationBuilder.DropTable(
                name: "hunt_group_members");

            // team_bookmark_templates goes before both bookmark_templates and teams.
            migrationBuilder.DropTable(
                name: "team_bookmark_templates");

            // team_documents goes here because it references teams.
            migrationBuilder.DropTable(
                name: "team_documents");

            // team_members references teams and users, both dropped later.
            migrationBuilder.DropTable(
                name: "team_members");

            // team_scripts goes before teams.
            migrationBuilder.DropTable(
                name: "team_scripts");

            // team_voicemails goes before teams, which its NOT NULL team_id references.
            migrationBuilder.DropTable(
                name: "team_voicemails");

            // call_events goes only now, once its cascade children are gone, and before campaigns
            // and users.
            migrationBuilder.DropTable(
                name: "call_events");

            // accounts is free to drop now that contacts no longer exists.
            migrationBuilder.DropTable(
                name: "accounts");

            // team_hunt_groups goes after hunt_group_members, which referenced it.
            migrationBuilder.DropTable(
                name: "team_hunt_groups");

            // bookmark_templates goes after team_bookmark_templates.
            migrationBuilder.DropTable(
                name: "bookmark_templates");

            // campaigns goes after both call_events and call_records.
            migrationBuilder.DropTable(
                name: "campaigns");

            // users goes after the four tables that referenced it have been dropped.
            migrationBuilder.DropTable(
                name: "users");

            // teams goes last because seven tables referenced it, and all of them are gone by this
            // point.
            migrationBuilder.DropTable(
                name: "teams");
        }
    }
}
