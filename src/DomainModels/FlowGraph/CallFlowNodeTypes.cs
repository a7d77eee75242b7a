/*
 * Uppercase identifiers for the kinds of step a call flow graph can contain: schedule checks,
 * messages, ringing, queueing, digit collection, forwarding, voicemail and ending the call.
 */
namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph
{
    public static class CallFlowNodeTypes
    {
        public const string BusinessHours = "BUSINESS_HOURS";
        public const string PlayMessage = "PLAY_MESSAGE";
        public const string RingUser = "RING_USER";
        public const string RingTeam = "RING_TEAM";
        public const string EnqueueCall = "ENQUEUE_CALL";
        public const string CollectDtmf = "COLLECT_DTMF";
        public const string InternalForward = "INTERNAL_FORWARD";
        public const string ExternalForward = "EXTERNAL_FORWARD";
        public const string Divert = "DIVERT";
        public const string Voicemail = "VOICEMAIL";
        /// <summary>
        /// Spelled HANGUP with no underscore, unlike the constant name HangUp.
        /// </summary>
        public const string HangUp = "HANGUP";
    }
}
