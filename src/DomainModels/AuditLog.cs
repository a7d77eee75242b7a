/*
 * Stores an audit event with its user and type. SetMetadata fills a string dictionary from an
 * object's properties, and CastMetadataTo turns it back into a typed object through JSON.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class AuditLog : Entity
{
    public string? UserId { get; set; }
    public AuditLogEventType EventType { get; set; }
    public Dictionary<string, string> Metadata { get; set; } = new();

    public T CastMetadataTo<T>() where T : class, new()
    {
        // The dictionary round-trips through JSON, so its keys must match T's property names, and
        // because every value is a string, T's properties should be strings.
        var result = JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(Metadata));

        return result ?? new T();
    }
    
    public bool SetMetadata<T>(T metadataObject) where T : class
    {
        // A null argument leaves the existing Metadata as it was. Otherwise the whole dictionary
        // is replaced, and null property values are stored as empty strings.
        if(metadataObject == null) return false;
        Metadata = metadataObject.GetType().GetProperties()
            .ToDictionary(
                prop => prop.Name,
                prop => prop.GetValue(metadataObject)?.ToString() ?? string.Empty);
        
        return true;
    }
}
