/*
 * Declares one DbSet property per entity type on the partial CyvitixDbContext, which puts each of
 * those types into the EF Core model and gives callers a queryable, trackable set to read from and
 * add to. The other part of the class supplies the constructor, the save overrides that stamp
 * audit dates, and the model configuration. These properties hold no state of their own beyond the
 * set instance EF assigns to them.
 */
using Microsoft.EntityFrameworkCore;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;
using CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph;

namespace CYVITIX.Service.Datastore.Postgres;

public partial class CyvitixDbContext
{
    /// <summary>
    /// DbContext assigns a set instance to every public settable DbSet property when the context is
    /// constructed, so none of these needs an initializer; removing a property drops its type from
    /// the model unless a configuration or navigation still reaches it.
    /// </summary>
    public DbSet<Activity> Activities { get; set; }
    public DbSet<Question> Questions { get; set; }
    public DbSet<NextStep> NextSteps { get; set; }
    /// <summary>
    /// The property and its type share the name Embeddings, which C# permits for a property named
    /// after its own type.
    /// </summary>
    public DbSet<Embeddings> Embeddings { get; set; }
    public DbSet<Account> Accounts { get; set; }
    public DbSet<ActionDefinition> ActionDefinitions { get; set; }
    public DbSet<BookmarkTemplate> BookmarkTemplates { get; set; }
    public DbSet<BookmarkRule> BookmarkRules { get; set; }
    public DbSet<BookmarkEvent> BookmarkEvents { get; set; }
    public DbSet<BookmarkEventAction> BookmarkEventActions { get; set; }
    public DbSet<BookmarkRuleAction> BookmarkRuleActions { get; set; }
    public DbSet<BookmarkRuleSuggestion> BookmarkRuleSuggestions { get; set; }
    public DbSet<TeamBookmarkRule> TeamBookmarkRules { get; set; }
    public DbSet<BookmarkRuleGroup> BookmarkRuleGroups { get; set; }
    public DbSet<BookmarkRuleGroupItem> BookmarkRuleGroupItems { get; set; }
    public DbSet<BookmarkRuleGroupAssignment> BookmarkRuleGroupAssignments { get; set; }
    public DbSet<BookmarkCreationQuestion> BookmarkCreationQuestions { get; set; }
    public DbSet<BookmarkCreationAnswer> BookmarkCreationAnswers { get; set; }
    public DbSet<CallEvent> CallEvents { get; set; }
    /// <summary>
    /// By EF Core convention, unless a configuration sets a table name, the table is named after
    /// the property, so this singular name maps to a table called CallList while most other sets
    /// use plural names such as CallRecords; renaming the property can therefore change the table
    /// and require a migration.
    /// </summary>
    public DbSet<CallList> CallList { get; set; }
    public DbSet<CallRecord> CallRecords { get; set; }
    public DbSet<Campaign> Campaigns { get; set; }
    public DbSet<Case> Cases { get; set; }
    public DbSet<Client> Clients { get; set; }
    /// <summary>
    /// Singular like CallList, so the same convention applies: without a configured name the table
    /// would be ClientConfiguration.
    /// </summary>
    public DbSet<ClientConfiguration> ClientConfiguration { get; set; }
    public DbSet<Contact> Contacts { get; set; }
    public DbSet<ContactSchedule> ContactSchedules { get; set; }
    public DbSet<CustomFieldsDefinition> CustomFieldsDefinitions { get; set; }
    public DbSet<EmailRecord> EmailRecords { get; set; }
    public DbSet<EmailTemplate> EmailTemplates { get; set; }
    public DbSet<HuntGroupMember> HuntGroupMembers { get; set; }
    public DbSet<License> Licenses { get; set; }
    public DbSet<TargetNote> TargetNotes { get; set; }
    public DbSet<MediaAsset> MediaAssets { get; set; }
    public DbSet<TranscriptionSetting> TranscriptionSettings { get; set; }
    public DbSet<TenantUserStatus> TenantUserStatuses { get; set; }
    public DbSet<TenantBusinessHour> TenantBusinessHours { get; set; }
    /// <summary>
    /// Declaration order of these properties does not set foreign keys or the order rows are saved
    /// in; EF derives both from the relationships in the model.
    /// </summary>
    public DbSet<CallFlowDefinition> CallFlowDefinitions { get; set; }
    public DbSet<CallFlowVersion> CallFlowVersions { get; set; }
    public DbSet<CallFlowNode> CallFlowNodes { get; set; }
    public DbSet<CallFlowAssignment> CallFlowAssignments { get; set; }
    public DbSet<CallFlowExecution> CallFlowExecutions { get; set; }
    public DbSet<CallFlowExecutionStep> CallFlowExecutionSteps { get; set; }
    public DbSet<QueueEntry> QueueEntries { get; set; }
    public DbSet<BusinessSchedule> BusinessSchedules { get; set; }
    public DbSet<BusinessSchedulePeriod> BusinessSchedulePeriods { get; set; }
    public DbSet<BusinessScheduleHoliday> BusinessScheduleHolidays { get; set; }
    public DbSet<CallFlowQueue> CallFlowQueues { get; set; }
    public DbSet<CallFlowQueueAgent> CallFlowQueueAgents { get; set; }
    public DbSet<Opportunity> Opportunities { get; set; }
    public DbSet<SharingRequest> SharingRequests { get; set; }
    public DbSet<SmsRecord> SmsRecords { get; set; }
    public DbSet<SmsTemplate> SmsTemplates { get; set; }
    public DbSet<Team> Teams { get; set; }
    public DbSet<TeamBookmarkTemplate> TeamBookmarkTemplates { get; set; }
    public DbSet<TeamDocument> TeamDocuments { get; set; }
    public DbSet<TeamHuntGroup> TeamHuntGroups { get; set; }
    public DbSet<TeamMember> TeamMembers { get; set; }
    public DbSet<TeamScript> TeamScripts { get; set; }
    public DbSet<TenantCallDispositions> TenantCallDispositions { get; set; }
    public DbSet<TenantCallSetting> TenantCallSettings { get; set; }
    public DbSet<TenantPhoneNumber> TenantPhoneNumbers { get; set; }
    public DbSet<TenantSettings> TenantSettings { get; set; }
    public DbSet<User> Users { get; set; }
    public DbSet<UserNotification> UserNotifications { get; set; }
    public DbSet<UserDevice> UserDevices { get; set; }
    public DbSet<RefreshToken> RefreshTokens { get; set; }
    public DbSet<AppVersion> AppVersions { get; set; }
    public DbSet<AnalysedBookmark> AnalysedBookmarks { get; set; }
    public DbSet<DailyUserInsight> DailyUserInsights { get; set; }
    public DbSet<Insight> Insights { get; set; }
    public DbSet<TrendingBookmark> TrendingBookmarks { get; set; }
    public DbSet<AuditLog> AuditLogs { get; set; }
    public DbSet<VectorStore> VectorStores { get; set; }
    public DbSet<FileGroup> FileGroups { get; set; }
    /// <summary>
    /// The type is qualified with DomainModels so the name cannot bind to a different File type
    /// from another imported namespace.
    /// </summary>
    public DbSet<DomainModels.File> Files { get; set; }
    public DbSet<Party> Parties { get; set; }
    public DbSet<PartyPhone> PartyPhones { get; set; }
    public DbSet<ExternalLink> ExternalLinks { get; set; }
    public DbSet<PbxObject> PbxObjects { get; set; }
    public DbSet<CallLog> CallLogs { get; set; }
    public DbSet<CallRecording> CallRecordings { get; set; }
    public DbSet<CallVideoDetails> CallVideoDetails { get; set; }
    public DbSet<CallActivityMessage> CallActivityMessages { get; set; }
    public DbSet<CallAIInsight> CallAIInsights { get; set; }
    public DbSet<CallCoachingTip> CallCoachingTips { get; set; }
    public DbSet<CallParticipant> CallParticipants { get; set; }
    public DbSet<CallEngagement> CallEngagements { get; set; }
    public DbSet<CallEngagementWindow> CallEngagementWindows { get; set; }
    public DbSet<CallEngagementEvent> CallEngagementEvents { get; set; }
    public DbSet<CallEngagementMoment> CallEngagementMoments { get; set; }
    public DbSet<CallEngagementJob> CallEngagementJobs { get; set; }
    public DbSet<TranscriptChunk> TranscriptChunks { get; set; }
    /// <summary>
    /// The usage sets go through the same change tracker as every other set, so saving through this
    /// context stamps their audit dates too if their entity implements one of the base entity
    /// interfaces.
    /// </summary>
    public DbSet<DailyTenantUsage> DailyTenantUsages { get; set; }
    public DbSet<DailyUserUsage> DailyUserUsages { get; set; }
    public DbSet<DailyTeamUsage> DailyTeamUsages { get; set; }
    public DbSet<DailyBookmarkUsage> DailyBookmarkUsages { get; set; }
    public DbSet<DailyBookmarkActionUsage> DailyBookmarkActionUsages { get; set; }
    public DbSet<DailyCallOutcomeUsage> DailyCallOutcomeUsages { get; set; }
    public DbSet<HourlyTenantUsage> HourlyTenantUsages { get; set; }
    public DbSet<DailyCallDistributionUsage> DailyCallDistributionUsages { get; set; }
    public DbSet<UserActivePeriod> UserActivePeriods { get; set; }
    public DbSet<DailyUserPlatformUsage> DailyUserPlatformUsages { get; set; }
}
