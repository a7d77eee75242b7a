/*
 * Holds the lifecycle rules and display helpers for action execution statuses. A fixed transition
 * table drives IsValidTransition and GetAllowedTransitions, while small sets sort statuses into
 * terminal, retryable or awaiting the user. A priority score adds points for action type, status
 * and age, and an overload adds a bookmark-priority bonus on top of that score. Label and color
 * lookups turn a status into display strings. All state is static readonly and built once, so
 * calls need no setup and no order.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.BookmarkFlow.Helpers;

public static class ActionStatusResolver {
    /// <summary>
    /// Maps each status to the statuses it may move to. Completed has an empty set, so it can only
    /// stay as it is. Failed and Skipped can move back to Pending, Ready or InProgress, which is
    /// what makes them retryable. A status with no key here, such as Cancelled, has no allowed
    /// moves.
    /// </summary>
    private static readonly Dictionary<ActionExecutionStatus, HashSet<ActionExecutionStatus>> ValidTransitions = new() {
        {
            ActionExecutionStatus.Pending, new HashSet<ActionExecutionStatus>
            {
                ActionExecutionStatus.Ready,
                ActionExecutionStatus.InProgress,
                ActionExecutionStatus.Completed,
                ActionExecutionStatus.Failed,
                ActionExecutionStatus.Skipped,
            }
        },
        {
            ActionExecutionStatus.Ready, new HashSet<ActionExecutionStatus>
            {
                ActionExecutionStatus.InProgress,
                ActionExecutionStatus.Completed,
                ActionExecutionStatus.Failed,
                ActionExecutionStatus.Skipped,
            }
        },
        {
            ActionExecutionStatus.InProgress, new HashSet<ActionExecutionStatus>
            {
                ActionExecutionStatus.Completed,
                ActionExecutionStatus.Failed,
                ActionExecutionStatus.Skipped,
                ActionExecutionStatus.Ready,
            }
        },
        { ActionExecutionStatus.Completed, new HashSet<ActionExecutionStatus>() },
        {
            ActionExecutionStatus.Failed, new HashSet<ActionExecutionStatus>
            {
                ActionExecutionStatus.Pending,
                ActionExecutionStatus.Ready,
                ActionExecutionStatus.InProgress,
                ActionExecutionStatus.Skipped,
            }
        },
        {
            ActionExecutionStatus.Skipped, new HashSet<ActionExecutionStatus>
            {
                ActionExecutionStatus.Pending,
                ActionExecutionStatus.Ready,
                ActionExecutionStatus.InProgress,
            }
        },
    };

    /// <summary>
    /// Only Completed is terminal; Failed and Skipped stay out because the table lets them move on
    /// again.
    /// </summary>
    private static readonly HashSet<ActionExecutionStatus> TerminalStates = new() {
        ActionExecutionStatus.Completed,
    };

    private static readonly HashSet<ActionExecutionStatus> RetryableStates = new() {
        ActionExecutionStatus.Failed,
        ActionExecutionStatus.Skipped,
    };

    private static readonly HashSet<ActionExecutionStatus> UserActionStates = new() {
        ActionExecutionStatus.Ready,
        ActionExecutionStatus.InProgress,
    };

    /// <summary>
    /// Staying in the same status always counts as valid, even for Completed or for a status
    /// missing from the table.
    /// </summary>
    public static bool IsValidTransition(ActionExecutionStatus current, ActionExecutionStatus next) {
        if (current == next) return true;

        // TryGetValue handles keys absent from the table, which give false instead of throwing.
        return ValidTransitions.TryGetValue(current, out var allowed) && allowed.Contains(next);
    }

    public static IEnumerable<ActionExecutionStatus> GetAllowedTransitions(ActionExecutionStatus current) {
        // A status missing from the table yields an empty sequence rather than null, so callers
        // can enumerate the result directly.
        return ValidTransitions.TryGetValue(current, out var allowed) ? allowed : Array.Empty<ActionExecutionStatus>();
    }

    public static bool IsTerminal(ActionExecutionStatus status) => TerminalStates.Contains(status);

    public static bool CanRetry(ActionExecutionStatus status) => RetryableStates.Contains(status);

    public static bool RequiresUserAction(ActionExecutionStatus status) => UserActionStates.Contains(status);

    /// <summary>
    /// Ready counts as pending here, so a Ready status makes both IsPending and RequiresUserAction
    /// true.
    /// </summary>
    public static bool IsPending(ActionExecutionStatus status) => status == ActionExecutionStatus.Pending
        || status == ActionExecutionStatus.Ready;

    public static bool IsInProgress(ActionExecutionStatus status) => status == ActionExecutionStatus.InProgress;

    public static bool IsCompleted(ActionExecutionStatus status) => status == ActionExecutionStatus.Completed;

    public static bool IsFailed(ActionExecutionStatus status) => status == ActionExecutionStatus.Failed;

    public static bool IsSkipped(ActionExecutionStatus status) => status == ActionExecutionStatus.Skipped;

    /// <summary>
    /// Adds three parts: a type score from 30 to 100, a status score from 0 to 20, and an age bonus
    /// of 0, 5, 10 or 15. For example, an InProgress Alert created 45 minutes ago scores 100 + 20 +
    /// 10 = 130.
    /// </summary>
    public static int CalculatePriority(ActionType type, ActionExecutionStatus status, DateTime createdAt) {
        var score = 0;

        var typeScore = type switch {
            ActionType.Alert => 100,
            ActionType.Question => 90,
            ActionType.Case => 80,
            ActionType.Opportunity => 75,
            ActionType.Task => 70,
            ActionType.NextStep => 65,
            ActionType.Lead => 60,
            ActionType.Account => 55,
            ActionType.Note => 50,
            ActionType.Email => 45,
            ActionType.ScheduleCallback => 40,
            _ => 30,
        };
        score += typeScore;

        var statusScore = status switch {
            ActionExecutionStatus.InProgress => 20,
            ActionExecutionStatus.Ready => 15,
            ActionExecutionStatus.Pending => 10,
            ActionExecutionStatus.Failed => 5,
            _ => 0,
        };
        score += statusScore;

        // The age is measured against UtcNow, so createdAt must be in UTC; a time in the future
        // gives a negative age and no bonus.
        var ageMinutes = (DateTime.UtcNow - createdAt).TotalMinutes;
        // The thresholds are strict, so an age of exactly 60 minutes earns 10, not 15.
        if (ageMinutes > 60)
            score += 15;
        else if (ageMinutes > 30)
            score += 10;
        else if (ageMinutes > 10) score += 5;

        return score;
    }

    /// <summary>
    /// The same 45-minute InProgress Alert with High bookmark priority scores 130 + 30 = 160.
    /// </summary>
    public static int CalculatePriority(
        ActionType type,
        ActionExecutionStatus status,
        DateTime createdAt,
        BookmarkPriority bookmarkPriority
    ) {
        var baseScore = CalculatePriority(type, status, createdAt);

        // Any value outside the four named priorities gets 10, which places it between Low and
        // Medium.
        var bookmarkBonus = bookmarkPriority switch {
            BookmarkPriority.Critical => 50,
            BookmarkPriority.High => 30,
            BookmarkPriority.Medium => 15,
            BookmarkPriority.Low => 0,
            _ => 10,
        };

        return baseScore + bookmarkBonus;
    }

    /// <summary>
    /// Cancelled has a label here even though the transition table has no entry for it; any other
    /// unlisted value reads Unknown.
    /// </summary>
    public static string GetStatusLabel(ActionExecutionStatus status) {
        return status switch {
            ActionExecutionStatus.Pending => "Pending",
            ActionExecutionStatus.Ready => "Ready",
            ActionExecutionStatus.InProgress => "In Progress",
            ActionExecutionStatus.Completed => "Completed",
            ActionExecutionStatus.Failed => "Failed",
            ActionExecutionStatus.Skipped => "Skipped",
            ActionExecutionStatus.Cancelled => "Cancelled",
            _ => "Unknown",
        };
    }

    /// <summary>
    /// Each status maps to a fixed hex color string, and unlisted values fall back to the final
    /// entry.
    /// </summary>
    public static string GetStatusColor(ActionExecutionStatus status) {
        return status switch {
            ActionExecutionStatus.Pending => "#FFA500",
            ActionExecutionStatus.Ready => "#4169E1",
            ActionExecutionStatus.InProgress => "#1E90FF",
            ActionExecutionStatus.Completed => "#32CD32",
            ActionExecutionStatus.Failed => "#DC143C",
            ActionExecutionStatus.Skipped => "#808080",
            ActionExecutionStatus.Cancelled => "#A9A9A9",
            _ => "#000000",
        };
    }
}
