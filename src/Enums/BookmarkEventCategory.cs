using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    /// <summary>
    /// Stable category enum persisted on CallBookmarkEvent.Category.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum BookmarkEventCategory
    {
        /// <summary>Generic bookmark / event marker. Legacy default.</summary>
        Bookmark = 0,

        /// <summary>Question asked on a call (rule- or AI-detected).</summary>
        Question = 1,

        /// <summary>Next-step action triggered during a call.</summary>
        NextStepTrigger = 2,

        /// <summary>Generic alert (early-warning, churn risk, …).</summary>
        Alert = 3,

        /// <summary>Compliance moment — recording disclosure delivered, required script utterance, consent text.</summary>
        Compliance = 4,

        /// <summary>Sentiment shift during the call.</summary>
        Sentiment = 5,

        /// <summary>Agent objection-handling moment.</summary>
        Objection = 6,

        /// <summary>Competitor named on the call.</summary>
        CompetitorMention = 7,

        /// <summary>Pricing or quote discussion.</summary>
        PricingDiscussion = 8,

        /// <summary>Customer/agent commitment to a deliverable.</summary>
        Commitment = 9,

        /// <summary>Scheduled follow-up.</summary>
        FollowUp = 10,

        /// <summary>Escalation to a higher-tier resource.</summary>
        Escalation = 11,

        /// <summary>Custom category.</summary>
        Custom = 99,
    }
}
