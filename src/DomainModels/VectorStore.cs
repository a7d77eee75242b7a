/*
 * A named vector store held by a provider and identified there by ProviderVectorStoreId, with a
 * default flag and the files it contains.
 */
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class VectorStore : Entity
{
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public VectorProviderType ProviderType { get; set; }
    public string ProviderVectorStoreId { get; set; } = string.Empty;
    public bool IsDefault { get; set; }

    /// <summary>
    /// File here is the domain File type, not System.IO.File, since System.IO is not imported.
    /// </summary>
    public virtual ICollection<File>? Files { get; set; }
}
