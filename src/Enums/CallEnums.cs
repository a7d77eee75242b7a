/*
 * Call-related enums. Most carry converters for both JSON libraries so member names are written;
 * CallDispositionType, CallRouteType and CallbackStatusType have only the Newtonsoft one, so
 * System.Text.Json writes those as numbers unless its options add a converter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    public enum CallDispositionType
    {
        Success = 0,
        Fail = 1,
        /// <summary>
        /// NotSet follows Fail implicitly, so its value is 2.
        /// </summary>
        NotSet
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CallEventOccurenceType
    {
        /// <summary>
        /// Explicit 0 and 1; Single is the default.
        /// </summary>
        Single = 0,
        Recurring = 1
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CallMedium
    {
        /// <summary>
        /// Web is 0 and the default medium.
        /// </summary>
        Web,

        /// <summary>
        /// Obsolete members stay in place so that members after them keep their implicit numbers
        /// (RocketPhone remains 8); code that references them gets a build warning.
        /// </summary>
        [System.Obsolete("Deprecated — use RocketCell")]
        Sim,

        [System.Obsolete("Deprecated — use CompanionApp")]
        Phone,

        [System.Obsolete("Deprecated — use RocketphoneSF")]
        SalesForce,

        Zoom,
        Teams,
        Whatsapp,
        Meet,
        RocketPhone,
        RocketphoneSF,
        RocketCell,
        CompanionApp,
        RocketScribe,
        RocketVideo,
        RocketVoip,
        ThreeCX,
        Five9,
        /// <summary>
        /// Last member, numbered 17; add new media after it so the integer values of earlier ones
        /// do not shift.
        /// </summary>
        RPAgent,
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CallOutcome
    {
        /// <summary>
        /// NotSet is 0, the default for an unset outcome; values are explicit, so reordering
        /// members would not renumber them.
        /// </summary>
        NotSet = 0,
        Interested = 1,
        NotInterested = 2,
        LeftVoicemail = 3,
        FollowUp = 4,
        Complaint = 5,
        Inquiry = 6,
        AppointmentDemo = 7,
        RescheduleCall = 8,
        NoResponse = 9,
        InvalidNumber = 10,
        DoNotCall = 11
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CallRecordLegMode
    {
        /// <summary>
        /// Implicit numbering makes Both the default, at 0.
        /// </summary>
        Both,
        Agent,
        Customer
    }

    /// <summary>
    /// Numbered explicitly, so integer values stay stable if members are reordered.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CallRecordWrapUpStatus
    {
        /// <summary>Default row state right after insert before any lifecycle handler fires the wrap-up sweep.</summary>
        Pending = 0,

        /// <summary>A finalization is in flight.</summary>
        Finalizing = 1,

        /// <summary>Row is complete.</summary>
        Finalized = 2
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    public enum CallRouteType
    {
        /// <summary>
        /// Direct is 0, the default route.
        /// </summary>
        Direct,

        DirectSip,

        Team,

        IVR,

        Campaign
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CallSentiment
    {
        /// <summary>
        /// Unknown is 0, the value a new field holds before it is set.
        /// </summary>
        Unknown = 0,
        Positive = 1,
        Neutral = 2,
        Negative = 3,
        Mixed = 4
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CallTargetType
    {
        /// <summary>
        /// User is 0, the default target.
        /// </summary>
        User,
        Team,
        ExternalForward,
        Extention
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CallType
    {
        /// <summary>
        /// OutgoingCall is 0 and the default.
        /// </summary>
        OutgoingCall,
        IncomingCall
    }

    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    public enum CallbackStatusType
    {
        CallbackStatus,
        CallerIdVerificationStatus
    }

}
