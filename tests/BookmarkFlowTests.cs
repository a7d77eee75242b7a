/*
 * Runs the bookmark flow end to end against the database: bookmark events with their actions, the
 * activity row for a rule bookmark, moving an action through its statuses, answering question
 * actions, and retrying failed actions. Each step resolves its service in a new scope, so each
 * call is a separate unit of work that reads what the earlier ones saved. The stats methods are
 * checked against the counts each test sets up.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow;
using CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Models.Responses;
using CYVITIX.Service.Datastore.Postgres.Services.CallLog;

namespace Datastore.Tests;

public class BookmarkFlowTests : IClassFixture<DatabaseFixture>
{
    private readonly TestHost _host;
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test works under its own
    /// random tenant code.
    /// </summary>
    private readonly string _tenant = "bf-" + Guid.NewGuid().ToString("N")[..8];

    public BookmarkFlowTests(DatabaseFixture database) => _host = database.Host;

    private async Task<Guid> NewCallAsync()
    {
        await using var scope = _host.Scope();
        // A bare call row: the events and actions need a stored call to attach to.
        var call = await _host.Get<IEntityV2Repository<CallLog>>(scope).AddAsync(_tenant, new CallLog { TenantCode = _tenant });
        return call.Id;
    }

    /// <summary>
    /// Runs work on a service resolved from a fresh scope and disposes the scope afterwards, so no
    /// tracked entity carries over from one step to the next.
    /// </summary>
    private async Task<T> InScopeAsync<TService, T>(Func<TService, Task<T>> work)
    {
        await using var scope = _host.Scope();
        return await work(_host.Get<TService>(scope));
    }

    [Fact]
    public async Task RuleBookmarkEvent_IsStoredWithItsActionAndActivityRow()
    {
        var callId = await NewCallAsync();
        // Creates the rule-match event and its Note action in one call; the action is expected to
        // start as Pending.
        var (evt, action) = await InScopeAsync<IBookmarkEventService, (BookmarkEvent, BookmarkEventAction)>(s => s.CreateEventWithActionAsync(
            callId, _tenant, BookmarkEventCategory.PricingDiscussion, BookmarkEventSource.RuleMatch, "what does it cost",
            ActionType.Note, confidence: 0.8, offsetSeconds: 12.5, channel: "agent", actionDescription: "Note the price asked"));

        var read = await InScopeAsync<IBookmarkEventService, BookmarkEvent>(s => s.GetByIdWithActionsAsync(evt.Id));
        // Reading back with actions shows that the source, offset and matched text are stored as
        // given.
        Assert.Equal((BookmarkEventSource.RuleMatch, 12.5, "what does it cost"), (read.Source, read.OffsetSeconds, read.MatchedText));
        var readAction = Assert.Single(read.Actions);
        Assert.Equal((action.Id, ActionType.Note, ActionExecutionStatus.Pending, "Note the price asked"),
            (readAction.Id, readAction.ActionType, readAction.Status, readAction.ActionDescription));

        // Storing the event also writes one RuleBookmark row to the call's activity log. Its
        // StartTimeMs is the offset in milliseconds, 12.5 × 1000 = 12500, and the "agent" channel
        // string is mapped to SpeakerChannel.Agent.
        var row = Assert.Single(await InScopeAsync<ICallActivityService, IEnumerable<CallActivityMessage>>(s => s.GetBookmarkEventsAsync(callId)));
        Assert.Equal((EventType.RuleBookmark, evt.Id, 12500, 0.8, SpeakerChannel.Agent),
            (row.EventType, row.BookmarkEventId.Value, row.StartTimeMs.Value, row.ConfidenceScore.Value, row.Channel));
    }

    [Fact]
    public async Task ActionMovedThroughToComplete_CountsInTheCompletionStats()
    {
        var callId = await NewCallAsync();
        // A next-step event comes with an action whose description is "Email the contract". A case
        // action is then added to the same event, so the call has two actions.
        var (evt, action) = await InScopeAsync<IBookmarkEventService, (BookmarkEvent, BookmarkEventAction)>(s => s.CreateNextStepEventAsync(
            callId, _tenant, "send me the contract", "Email the contract", BookmarkEventSource.AIDetection));
        await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.CreateCaseActionAsync(
            evt.Id, callId, _tenant, "Case", new Dictionary<string, string> { ["Subject"] = "Contract" }));

        // The action goes Ready, then InProgress, then Completed; the check after InProgress shows
        // that each step is stored.
        await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.SetReadyAsync(action.Id));
        await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.SetInProgressAsync(action.Id));
        Assert.Equal(ActionExecutionStatus.InProgress, (await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.GetByIdAsync(action.Id))).Status);
        await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.CompleteActionAsync(action.Id, externalRecordId: "00Q1"));

        // Only the next-step action is completed, and the case action stays pending. Content
        // carries the action description, and ExternalRecordId keeps the id passed to
        // CompleteActionAsync.
        var done = Assert.Single(await InScopeAsync<IBookmarkActionService, IEnumerable<BookmarkEventAction>>(s => s.GetCompletedActionsAsync(callId)));
        Assert.Equal((action.Id, true, "00Q1", "Email the contract"), (done.Id, done.IsCompleted, done.ExternalRecordId, done.Content));
        var stats = await InScopeAsync<IBookmarkEventService, ActionCompletionStats>(s => s.GetActionCompletionStatsAsync(callId));
        // There are 2 actions and 1 is completed, so the rate is 1 / 2 = 0.5.
        // AverageCompletionTime has a value because at least one action is completed.
        Assert.Equal((2, 1, 1, 0.5), (stats.TotalActions, stats.CompletedCount, stats.PendingCount, stats.CompletionRate));
        Assert.NotNull(stats.AverageCompletionTime);
    }

    [Fact]
    public async Task AnsweredQuestion_LeavesTheUnansweredListAndCountsInTheQuestionStats()
    {
        var callId = await NewCallAsync();
        // Each question event comes with a question action, and both count as unanswered until one
        // is answered.
        var (evt, question) = await InScopeAsync<IBookmarkEventService, (BookmarkEvent, BookmarkEventAction)>(s => s.CreateQuestionEventAsync(
            callId, _tenant, "Do you ship to Ireland?", BookmarkEventSource.AIDetection, offsetSeconds: 30));
        await InScopeAsync<IBookmarkEventService, (BookmarkEvent, BookmarkEventAction)>(s => s.CreateQuestionEventAsync(
            callId, _tenant, "Is there a trial?", BookmarkEventSource.AIDetection, offsetSeconds: 40));
        Assert.Equal(2, (await InScopeAsync<IBookmarkEventService, IEnumerable<BookmarkEvent>>(s => s.GetUnansweredQuestionsAsync(callId))).Count());

        await using (var scope = _host.Scope())
        {
            var actions = _host.Get<IBookmarkActionService>(scope);
            var alert = await actions.CreateAlertActionAsync(evt.Id, callId, _tenant, "Check shipping");
            // CompleteQuestionAsync refuses an action that is not a question, here an Alert on the
            // same event, with InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => actions.CompleteQuestionAsync(alert.Id, "Yes"));
            // The answer goes into Content, and the answering agent is kept under
            // Fields["AnsweredBy"].
            await actions.CompleteQuestionAsync(question.Id, "Yes, in 3 days", "agent-1");
        }

        var answered = await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.GetByIdAsync(question.Id));
        Assert.Equal(("Yes, in 3 days", "agent-1"), (answered.Content, answered.Fields["AnsweredBy"]));
        // After one answer only the trial question is still open. The stats are 1 answered of 2, a
        // rate of 0.5.
        var open = Assert.Single(await InScopeAsync<IBookmarkEventService, IEnumerable<BookmarkEvent>>(s => s.GetUnansweredQuestionsAsync(callId)));
        Assert.Equal("Is there a trial?", open.MatchedText);
        var stats = await InScopeAsync<IBookmarkEventService, (int TotalQuestions, int AnsweredQuestions, double AnswerRate)>(s => s.GetQuestionStatsAsync(callId));
        Assert.Equal((2, 1, 0.5), stats);
    }

    [Fact]
    public async Task RetryAllFailed_ReturnsFailedActionsToPending()
    {
        var callId = await NewCallAsync();
        // The alert event's own action is the one made to fail. A Note action on the same event is
        // then skipped, so the retry can be checked to touch only Failed actions.
        var (evt, failing) = await InScopeAsync<IBookmarkEventService, (BookmarkEvent, BookmarkEventAction)>(s => s.CreateAlertEventAsync(
            callId, _tenant, "cancel my account", "Churn risk", BookmarkEventSource.RuleMatch));
        var skipped = await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.CreateNoteActionAsync(evt.Id, callId, _tenant, "note"));
        await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.FailActionAsync(failing.Id, "CRM unavailable"));
        await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.SkipActionAsync(skipped.Id, "not needed"));

        // The returned count is the number of actions moved back, here only the failed one and not
        // the skipped one.
        Assert.Equal(1, await InScopeAsync<IBookmarkActionService, int>(s => s.RetryAllFailedAsync(callId)));

        var retried = await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.GetByIdAsync(failing.Id));
        // A retried action goes back to Pending with its error message cleared.
        Assert.Equal((ActionExecutionStatus.Pending, null), (retried.Status, retried.ErrorMessage));
        var pending = await InScopeAsync<IBookmarkActionService, IEnumerable<BookmarkEventAction>>(s => s.GetPendingActionsAsync(callId));
        Assert.Equal(new[] { failing.Id }, pending.Select(a => a.Id));
        // Skipped stays Skipped: the retry does not reopen it.
        Assert.Equal(ActionExecutionStatus.Skipped, (await InScopeAsync<IBookmarkActionService, BookmarkEventAction>(s => s.GetByIdAsync(skipped.Id))).Status);
    }
}
