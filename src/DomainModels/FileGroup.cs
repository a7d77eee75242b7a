/*
 * Names a group of File entities, and IsActive defaults to true. The Files collection is left out
 * of JSON, so a serialized group does not include its files.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class FileGroup : Entity
    {
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; }
        public bool IsActive { get; set; } = true;

        [JsonIgnore]
        public virtual ICollection<File> Files { get; set; }
    }
}
