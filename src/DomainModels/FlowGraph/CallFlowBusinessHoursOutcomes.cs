/*
 * Uppercase results a business-hours check can yield: open, after hours, or holiday.
 */
namespace CYVITIX.Service.Datastore.Postgres.DomainModels.FlowGraph
{
    public static class CallFlowBusinessHoursOutcomes
    {
        public const string Open = "OPEN";
        public const string AfterHours = "AFTER_HOURS";
        public const string Holiday = "HOLIDAY";
    }
}
