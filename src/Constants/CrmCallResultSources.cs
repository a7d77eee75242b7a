/*
 * Labels telling whether a CRM call result was entered manually or came from AI.
 */
namespace CYVITIX.Service.Datastore.Postgres.Constants
{
    public static class CrmCallResultSources
    {
        public const string Manual = "Manual";
        public const string Ai = "AI";
    }
}
