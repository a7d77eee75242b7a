/*
 * Turns call timestamps and activity messages into whole-second metrics: total, ring, queue, hold,
 * talk and wrap-up time. The timestamp methods subtract two DateTimes and truncate the seconds to
 * int, returning 0 when an input is missing or out of order. The activity methods read StartTimeMs
 * and EndTimeMs as millisecond offsets. Hold time and talk time both use GetHoldPeriods, which
 * pairs Hold and Resume events in CreatedDate order. Talk time subtracts that hold total from the
 * span covered by transcript activities.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Helpers
{
    /// <summary>
    /// Helper class to calculate call duration and metrics based on call activities
    /// </summary>
    public static class CallDurationCalculator
    {
        /// <summary>
        /// Calculate total call duration (Ended - Started)
        /// </summary>
        public static int CalculateDuration(DateTime startUtc, DateTime endUtc)
        {
            if (endUtc < startUtc)
                return 0;
            
            // The cast truncates fractional seconds, so 90.9 seconds becomes 90.
            return (int)(endUtc - startUtc).TotalSeconds;
        }
        
        /// <summary>
        /// Calculate talk time from transcript activities
        /// </summary>
        public static int CalculateTalkTime(IEnumerable<CallActivityMessage> activities)
        {
            // The hold total is in milliseconds and is taken over all activities, not only
            // transcripts.
            var holdDuration = GetHoldPeriods(activities)
                .Sum(p => p.holdEnd - p.holdStart);

            var transcripts = activities
                .Where(a => a.EventCategory == EventCategory.Transcript)
                .ToList();

            if (!transcripts.Any())
                return 0;

            // A transcript with no StartTimeMs counts as 0, which stretches the span back to the
            // start.
            var conversationStart = transcripts.Min(t => t.StartTimeMs ?? 0);
            var conversationEnd = transcripts.Max(t => t.EndTimeMs ?? 0);

            // For example, transcripts spanning 5000 to 65000 ms with one hold from 20000 to 30000
            // ms give (60000 − 10000) / 1000 = 50 seconds.
            var conversationMs = conversationEnd - conversationStart;

            var talkMs = conversationMs
                - holdDuration;

            return talkMs / 1000;
        }
        
        /// <summary>
        /// Calculate hold time from hold/resume activities
        /// </summary>
        public static int CalculateHoldTime(IEnumerable<CallActivityMessage> activities)
        {
            // Milliseconds are summed before one division, so two 1500 ms holds give 3 seconds,
            // not 2.
            return GetHoldPeriods(activities)
                .Sum(p => p.holdEnd - p.holdStart) / 1000;
        }
        
        /// <summary>
        /// Calculate ring time (created until answered)
        /// </summary>
        public static int CalculateRingTime(DateTime startUtc, DateTime? answeredUtc)
        {
            if (!answeredUtc.HasValue || answeredUtc.Value < startUtc)
                return 0;
            
            return (int)(answeredUtc.Value - startUtc).TotalSeconds;
        }
        
        /// <summary>
        /// Calculate queue time from queue enter/exit events
        /// </summary>
        public static int CalculateQueueTime(IEnumerable<CallActivityMessage> activities)
        {
            // Materialised once so the two queries below do not enumerate the source twice.
            var activityList = activities.ToList();
            
            var queueEnter = activityList
                .Where(a => a.EventType == EventType.QueueEnter)
                .OrderBy(a => a.CreatedDate)
                .FirstOrDefault();
                
            // The earliest exit is picked independently of the chosen enter, so the two events are
            // not checked to be a matching pair.
            var queueExit = activityList
                .Where(a => a.EventType == EventType.QueueExit)
                .OrderBy(a => a.CreatedDate)
                .FirstOrDefault();
                
            if (queueEnter == null || queueExit == null)
                return 0;
                
            // A null CreatedDate is treated as DateTime.MinValue.
            return (int)((queueExit.CreatedDate ?? DateTime.MinValue) - (queueEnter.CreatedDate ?? DateTime.MinValue)).TotalSeconds;
        }
        
        /// <summary>
        /// Calculate wrap-up time (after call end)
        /// </summary>
        public static int CalculateWrapUpTime(DateTime? endedAtUtc, DateTime? dispositionSetAtUtc)
        {
            if (!endedAtUtc.HasValue || !dispositionSetAtUtc.HasValue)
                return 0;
                
            if (dispositionSetAtUtc.Value < endedAtUtc.Value)
                return 0;
                
            return (int)(dispositionSetAtUtc.Value - endedAtUtc.Value).TotalSeconds;
        }
        
        /// <summary>
        /// Get hold periods from activities
        /// </summary>
        private static List<(int holdStart, int holdEnd)> GetHoldPeriods(IEnumerable<CallActivityMessage> activities)
        {
            var periods = new List<(int holdStart, int holdEnd)>();

            // Pairing follows CreatedDate order, while the stored period bounds come from
            // StartTimeMs.
            var orderedActivities = activities
                .OrderBy(a => a.CreatedDate)
                .ToList();

            int? currentHoldStart = null;

            foreach (var activity in orderedActivities)
            {
                if (activity.EventType == EventType.Hold)
                {
                    // A second Hold before any Resume overwrites the start, so only the later Hold
                    // opens the period. A Hold with no later Resume adds nothing.
                    currentHoldStart = activity.StartTimeMs ?? 0;
                }
                else if (activity.EventType == EventType.Resume && currentHoldStart.HasValue)
                {
                    // A Resume without StartTimeMs closes the period at its own start, giving zero
                    // length.
                    periods.Add((
                        currentHoldStart.Value,
                        activity.StartTimeMs ?? currentHoldStart.Value
                    ));

                    currentHoldStart = null;
                }
            }

            return periods;
        }

    }
}
