using CYVITIX.Service.Base.Models.CallFlow;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Extensions.CallFlow;

/// <summary>
/// Tenant policy for pausing call recording and transcription while the party is on hold.
/// The setting is tenant-scoped: callers pass the settings of the call's tenant.
/// </summary>
public static class HoldRecordingPolicy
{
    /// <summary>
    /// Returns true when hold transitions should pause recording/recognition.
    /// Prefers the value stored on the call-flow capabilities;
    /// falls back to the tenant settings when capabilities are unavailable.
    /// </summary>
    public static bool ShouldPause(CallCapabilities capabilities, TenantSettings tenantSettings) => capabilities is not null
                    ? capabilities.PauseRecordingAndTranscriptForCallsOnHold
                    : tenantSettings?.TenantCallSettings?.PauseRecordingAndTranscriptForCallsOnHold == true;
}
