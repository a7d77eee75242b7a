/*
 * Holds four template key strings as static read-only fields, each value equal to its own field
 * name, for naming AI instruction templates.
 */
namespace CYVITIX.Service.Datastore.Postgres.Constants
{
    public static class AiInstructionKeys
    {
        public static readonly string NoFormTemplate = "NoFormTemplate";
        public static readonly string ActiveFormTemplate = "ActiveFormTemplate";
        public static readonly string QuestionOnlyTemplate = "QuestionOnlyTemplate";
        public static readonly string FormOnlyTemplate = "FormOnlyTemplate";
    }
}
