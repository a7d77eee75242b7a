using Microsoft.EntityFrameworkCore;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

/// <summary>
/// Manages agent-to-agent call pair linking.
/// </summary>
public static class AgentToAgentPairHelper
{
    /// <summary>
    /// Generates a new unique pair ID.
    /// </summary>
    public static string NewPairId() => Guid.NewGuid().ToString("N");

    /// <summary>
    /// Ensures the CallRecord has an AgentToAgentPairId.
    /// Called on callee events when CalleeType is a user type.
    /// Searches for the counterpart leg and links both records with the same pair ID.
    /// </summary>
    /// <param name="callRecordRepository">The CallRecord repository.</param>
    /// <param name="callRecord">The current callee CallRecord being processed.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    public static async Task EnsureCallRecordPairIdAsync(
        IEntityRepository<CallRecord> callRecordRepository,
        CallRecord callRecord,
        CancellationToken cancellationToken = default)
    {
        // Only agent-to-agent callee types are linked, and an existing pair ID is never
        // overwritten, so repeated callee events leave the link unchanged.
        if (!CalleeDetails.IsAgentToAgentCalleeType(callRecord.CalleeType) ||
            !string.IsNullOrEmpty(callRecord.AgentToAgentPairId))
        {
            return;
        }

        // Stays null when the direction is neither outgoing nor incoming; the record then gets a
        // fresh pair ID of its own.
        CallRecord? counterpart = null;

        // CallRecord stores the direction as text, so it is compared with the enum name ignoring
        // case.
        var isOutgoing = string.Equals(callRecord.CallDirection, CallType.OutgoingCall.ToString(), StringComparison.OrdinalIgnoreCase);
        var isIncoming = string.Equals(callRecord.CallDirection, CallType.IncomingCall.ToString(), StringComparison.OrdinalIgnoreCase);

        // An outgoing leg looks for the incoming leg and an incoming leg for the outgoing one; the
        // phone-only lookups are used because a fresh record may not have a pair ID yet.
        if (isOutgoing)
        {
            counterpart = await FindCounterpartIncomingCallRecordByPhoneAsync(callRecordRepository, callRecord, cancellationToken)
                .ConfigureAwait(false);
        }
        else if (isIncoming)
        {
            counterpart = await FindCounterpartOutgoingCallRecordByPhoneAsync(callRecordRepository, callRecord, cancellationToken)
                .ConfigureAwait(false);
        }

        // A counterpart whose pair ID another record already holds is a leg of an earlier,
        // completed pair, so this record starts a pair of its own.
        if (!string.IsNullOrEmpty(counterpart?.AgentToAgentPairId) &&
            await callRecordRepository.AnyAsync(counterpart.TenantCode, cr => cr.AgentToAgentPairId == counterpart.AgentToAgentPairId && cr.Id != counterpart.Id, cancellationToken)
                .ConfigureAwait(false))
        {
            counterpart = null;
        }

        // Determine the pair ID to use
        string pairId;
        // Reusing the counterpart's ID keeps both legs in one pair when the counterpart was linked
        // earlier.
        if (!string.IsNullOrEmpty(counterpart?.AgentToAgentPairId))
        {
            // Counterpart already has a pair ID - use it
            pairId = counterpart.AgentToAgentPairId;
        }
        else
        {
            // Neither record has a pair ID - generate new one for both
            pairId = NewPairId();
        }

        // Link both records (current first, then counterpart to avoid saving counterpart first)
        callRecord.AgentToAgentPairId = pairId;

        // The current record is only changed in memory here and the caller has to save it; the
        // counterpart is saved only when it had no ID, and then only its pair ID column.
        if (counterpart is not null && string.IsNullOrEmpty(counterpart.AgentToAgentPairId))
        {
            counterpart.AgentToAgentPairId = pairId;
            await callRecordRepository
                .UpdatePartialAsync(counterpart, cancellationToken, cr => cr.AgentToAgentPairId)
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Same as EnsureCallRecordPairIdAsync but for CallLog entities (archived calls).
    /// </summary>
    /// <param name="callLogRepository">The CallLog repository.</param>
    /// <param name="callLog">The current callee CallLog being processed.</param>
    /// <param name="isAgentToAgent">Whether this is an agent-to-agent call.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    public static async Task EnsureCallLogPairIdAsync(
        IEntityV2Repository<CallLog> callLogRepository,
        CallLog callLog,
        bool isAgentToAgent,
        CancellationToken cancellationToken = default)
    {
        // Callers decide whether the call is agent-to-agent, because this path does not check
        // CalleeType.
        if (!isAgentToAgent || !string.IsNullOrEmpty(callLog.AgentToAgentPairId))
        {
            return;
        }
        CallLog? counterpart = null;

        // CallLog stores the direction as an enum, so it is compared directly without string
        // matching.
        if (callLog.CallDirection == CallType.OutgoingCall)
        {
            counterpart = await FindCounterpartIncomingCallLogByPhoneAsync(callLogRepository, callLog, cancellationToken)
                .ConfigureAwait(false);
        }
        else if (callLog.CallDirection == CallType.IncomingCall)
        {
            counterpart = await FindCounterpartOutgoingCallLogByPhoneAsync(callLogRepository, callLog, cancellationToken)
                .ConfigureAwait(false);
        }

        if (!string.IsNullOrEmpty(counterpart?.AgentToAgentPairId) &&
            await callLogRepository.AnyAsync(counterpart.TenantCode, cl => cl.AgentToAgentPairId == counterpart.AgentToAgentPairId && cl.Id != counterpart.Id, cancellationToken)
                .ConfigureAwait(false))
        {
            counterpart = null;
        }

        string pairId;
        // Same rule as for CallRecord: an existing ID on the counterpart wins, otherwise a new one
        // is created.
        if (!string.IsNullOrEmpty(counterpart?.AgentToAgentPairId))
        {
            pairId = counterpart.AgentToAgentPairId;
        }
        else
        {
            pairId = NewPairId();
        }

        callLog.AgentToAgentPairId = pairId;

        // Only the pair ID column of the counterpart is written; the current log is left for the
        // caller to save.
        if (counterpart is not null && string.IsNullOrEmpty(counterpart.AgentToAgentPairId))
        {
            counterpart.AgentToAgentPairId = pairId;
            await callLogRepository
                .UpdatePartialAsync(counterpart, cancellationToken, cl => cl.AgentToAgentPairId)
                .ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Given an owner's outgoing CallRecord, find the corresponding incoming CallRecord (callee's leg).
    /// Stage 1: Uses pair ID (if available) for precise lookup.
    /// Stage 2: Falls back to phone number matching.
    /// </summary>
    public static async Task<CallRecord?> FindCounterpartIncomingCallRecordAsync(
        IEntityRepository<CallRecord> callRecordRepository,
        CallRecord ownerOutgoingRecord,
        CancellationToken cancellationToken = default)
    {
        // Stage 1: Try UUID-based lookup if pair ID is available
        if (!string.IsNullOrEmpty(ownerOutgoingRecord.AgentToAgentPairId) &&
            !string.IsNullOrEmpty(ownerOutgoingRecord.TenantCode))
        {
            // Excluding the record's own Id stops the outgoing leg from matching itself, since
            // both legs share the pair ID.
            var records = await callRecordRepository.GetAsync(
                ownerOutgoingRecord.TenantCode,
                predicate: cr => !cr.IsDeleted &&
                              cr.AgentToAgentPairId == ownerOutgoingRecord.AgentToAgentPairId &&
                              cr.Id != ownerOutgoingRecord.Id &&
                              cr.CallDirection == CallType.IncomingCall.ToString(),
                skip: 0,
                limit: 1,
                orderBy: "CreatedDate",
                orderDirection: "DESC",
                cancellationToken: cancellationToken).ConfigureAwait(false);

            var result = records.FirstOrDefault();
            // If the pair ID finds nothing, the phone match still runs rather than returning null.
            if (result is not null)
                return result;
        }

        // Stage 2: Fall back to phone number matching
        return await FindCounterpartIncomingCallRecordByPhoneAsync(callRecordRepository, ownerOutgoingRecord, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Finds the incoming CallRecord (callee's leg) by matching phone numbers.
    /// Use this when callee record is created BEFORE owner record.
    /// CalledVia = the phone number the owner dialed = same as the callee's phone number.
    /// </summary>
    public static async Task<CallRecord?> FindCounterpartIncomingCallRecordByPhoneAsync(
          IEntityRepository<CallRecord> callRecordRepository,
          CallRecord ownerOutgoingRecord,
          CancellationToken cancellationToken = default)
    {
        // Without a dialled number or tenant no lookup is made, which stops an empty value from
        // matching unrelated records.
        if (string.IsNullOrEmpty(ownerOutgoingRecord.CalledVia) || string.IsNullOrEmpty(ownerOutgoingRecord.TenantCode))
            return null;

        // Only the newest match by CreatedDate is taken, so an older call to the same number is
        // skipped when a more recent one exists.
        var records = await callRecordRepository.GetAsync(
            ownerOutgoingRecord.TenantCode,
            predicate: cr => !cr.IsDeleted &&
                          cr.CustomerPhone == ownerOutgoingRecord.CalledVia &&
                          cr.CallDirection == CallType.IncomingCall.ToString(),
            skip: 0,
            limit: 1,
            orderBy: "CreatedDate",
            orderDirection: "DESC",
            cancellationToken: cancellationToken).ConfigureAwait(false);

        return records.FirstOrDefault();
    }

    /// <summary>
    /// Finds the outgoing CallRecord (owner's leg) by matching phone numbers in both directions.
    /// Use this when owner record is created BEFORE callee record.
    /// </summary>
    public static async Task<CallRecord?> FindCounterpartOutgoingCallRecordByPhoneAsync(
      IEntityRepository<CallRecord> callRecordRepository,
      CallRecord incomingCalleeRecord,
      CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(incomingCalleeRecord.CustomerPhone) ||
            string.IsNullOrEmpty(incomingCalleeRecord.TenantCode))
        {
            return null;
        }

        // Both numbers must match crosswise (this leg's customer phone is the other leg's
        // CalledVia and the reverse), and only user or team callee types qualify.
        var records = await callRecordRepository.GetAsync(
            incomingCalleeRecord.TenantCode,
            predicate: cr => !cr.IsDeleted &&
                          cr.CalledVia == incomingCalleeRecord.CustomerPhone &&
                          cr.CustomerPhone == incomingCalleeRecord.CalledVia &&
                          cr.CallDirection == CallType.OutgoingCall.ToString() &&
                          (cr.CalleeType == CalleeType.User || cr.CalleeType == CalleeType.Team),
            skip: 0,
            limit: 1,
            orderBy: "CreatedDate",
            orderDirection: "DESC",
            cancellationToken: cancellationToken).ConfigureAwait(false);

        return records.FirstOrDefault();
    }

    /// <summary>
    /// Given an owner's outgoing CallLog, find the corresponding incoming CallLog (callee's leg).
    /// Stage 1: Uses pair ID (if available).
    /// Stage 2: Falls back to phone number matching.
    /// </summary>
    public static async Task<CallLog?> FindCounterpartIncomingCallLogAsync(
        IEntityV2Repository<CallLog> callLogRepository,
        CallLog ownerOutgoingCallLog,
        CancellationToken cancellationToken = default)
    {
        // Stage 1: Try UUID-based lookup if pair ID is available
        if (!string.IsNullOrEmpty(ownerOutgoingCallLog.AgentToAgentPairId) &&
            !string.IsNullOrEmpty(ownerOutgoingCallLog.TenantCode))
        {
            var logs = await callLogRepository.GetAsync(
                ownerOutgoingCallLog.TenantCode,
                predicate: cl => !cl.IsDeleted &&
                              cl.AgentToAgentPairId == ownerOutgoingCallLog.AgentToAgentPairId &&
                              cl.Id != ownerOutgoingCallLog.Id &&
                              cl.CallDirection == CallType.IncomingCall,
                skip: 0,
                limit: 1,
                orderBy: "CreatedDate",
                orderDirection: "DESC",
                cancellationToken: cancellationToken).ConfigureAwait(false);

            var result = logs.FirstOrDefault();
            if (result is not null)
                return result;
        }

        // Stage 2: Fall back to phone number matching
        return await FindCounterpartIncomingCallLogByPhoneAsync(callLogRepository, ownerOutgoingCallLog, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Finds the incoming CallLog (callee's leg) by matching phone numbers.
    /// </summary>
    public static async Task<CallLog?> FindCounterpartIncomingCallLogByPhoneAsync(
         IEntityV2Repository<CallLog> callLogRepository,
         CallLog ownerOutgoingCallLog,
         CancellationToken cancellationToken = default)
    {
        // CallLog matches on AgentPhone instead of CalledVia; an empty agent phone returns null
        // rather than querying.
        if (string.IsNullOrEmpty(ownerOutgoingCallLog.AgentPhone) ||
            string.IsNullOrEmpty(ownerOutgoingCallLog.TenantCode))
        {
            return null;
        }

        var logs = await callLogRepository.GetAsync(
            ownerOutgoingCallLog.TenantCode,
            predicate: cl => !cl.IsDeleted &&
                          cl.CallDirection == CallType.IncomingCall &&
                          cl.CustomerPhone == ownerOutgoingCallLog.AgentPhone,
            skip: 0,
            limit: 1,
            orderBy: "CreatedDate",
            orderDirection: "DESC",
            cancellationToken: cancellationToken).ConfigureAwait(false);

        return logs.FirstOrDefault();
    }

    /// <summary>
    /// Finds the outgoing CallLog (owner's leg) by matching phone numbers.
    /// </summary>
    public static async Task<CallLog?> FindCounterpartOutgoingCallLogByPhoneAsync(
          IEntityV2Repository<CallLog> callLogRepository,
          CallLog incomingCalleeCallLog,
          CancellationToken cancellationToken = default)
    {
        // All three values are required because the filter matches the agent and customer phones
        // crosswise.
        if (string.IsNullOrEmpty(incomingCalleeCallLog.CustomerPhone) ||
            string.IsNullOrEmpty(incomingCalleeCallLog.AgentPhone) ||
            string.IsNullOrEmpty(incomingCalleeCallLog.TenantCode))
        {
            return null;
        }

        // Newest first with a page size of 1, so only the most recent outgoing log between the two
        // phones is returned.
        var logs = await callLogRepository.GetAsync(
            incomingCalleeCallLog.TenantCode,
            predicate: cl => !cl.IsDeleted &&
                          cl.CallDirection == CallType.OutgoingCall &&
                          cl.CustomerPhone == incomingCalleeCallLog.AgentPhone &&
                          cl.AgentPhone == incomingCalleeCallLog.CustomerPhone,
            skip: 0,
            limit: 1,
            orderBy: "CreatedDate",
            orderDirection: "DESC",
            cancellationToken: cancellationToken).ConfigureAwait(false);

        return logs.FirstOrDefault();
    }
}
