/*
 * Names the supported LLM providers, picks OpenAI as Default, and lets IsKnown match a name
 * against All after trimming it and ignoring case.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYVITIX.Service.Datastore.Postgres.Constants;

public static class LlmProviderNames
{
    public const string OpenAI    = "OpenAI";
    public const string Gemini    = "Gemini";
    public const string VllmGemma = "VllmGemma";

    public const string Default = OpenAI;

    public static readonly IReadOnlyCollection<string> All = [OpenAI, Gemini, VllmGemma];

    /// <summary>
    /// Null returns false, and an empty or blank name trims to "" and matches nothing; " gemini "
    /// trims to "gemini" and matches Gemini.
    /// </summary>
    public static bool IsKnown(string provider) =>
        provider is not null && All.Any(p => string.Equals(p, provider.Trim(), System.StringComparison.OrdinalIgnoreCase));
}
