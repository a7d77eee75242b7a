using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of detection rule.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum RuleType
{
    /// <summary>Exact keyword match (e.g. "price", "competitor").</summary>
    Keyword,

    /// <summary>Regular expression match (e.g. "guarantee\s+(this|the)\s+price").</summary>
    Regex,

    /// <summary>Fuzzy name match (e.g. "Coca-Cola" ≈ "Coca Cola" ≈ "coca-cola").</summary>
    Fuzzy,

    /// <summary>Semantic intent using AI embeddings (e.g. "customer is buying" ≈ "we'll take 10+ units").</summary>
    Semantic
}
