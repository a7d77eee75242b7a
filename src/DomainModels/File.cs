/*
 * Describes one stored file that belongs to a FileGroup by FileGroupId and may be linked to a
 * VectorStore by VectorStoreId. It has an optional start date and expiration date. IsActive
 * defaults to true and most strings default to empty. Both navigations are left out of JSON.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class File : Entity
    {
        public string FileGroupId { get; set; }
        public string ProviderFileId { get; set; } = string.Empty;
        public string VectorStoreId { get; set; } = string.Empty;
        public string FileName { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public bool IsActive { get; set; } = true;
        public string Description { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? ExpirationDate { get; set; }

        //Bytes
        public long FileSize { get; set; }
        public string FileType { get; set; } = string.Empty;

        [JsonIgnore]
        public virtual VectorStore VectorStore { get; set; }

        [JsonIgnore]
        public virtual FileGroup FileGroup { get; set; }
    }
}
