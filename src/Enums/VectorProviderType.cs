using Newtonsoft.Json.Converters;

namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Type of vector provider - OpenAI or Gemini or Custom
/// </summary>
[Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
public enum VectorProviderType
{
	/// <summary>OpenAI embedding provider.</summary>
	OpenAI,
	/// <summary>Google Gemini embedding provider.</summary>
	Gemini,
    /// <summary>Azure-hosted OpenAI embedding provider.</summary>
    AzureOpenAI,
    /// <summary>Cohere embedding provider.</summary>
    Cohere,
    /// <summary>Locally hosted FAISS vector index.</summary>
    LocalFaiss,
    /// <summary>Pinecone vector database.</summary>
    Pinecone,
    /// <summary>Weaviate vector database.</summary>
    Weaviate,
    /// <summary>Custom / other provider.</summary>
    Other
}
