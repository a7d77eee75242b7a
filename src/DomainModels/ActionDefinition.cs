/*
 * Defines an action by its type, free-form tags and an active flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class ActionDefinition : Entity
{
    /// <summary>
    /// Newtonsoft writes ActionType as the enum member's name rather than its number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ActionType? ActionType { get; set; }
    public List<string>? Tags { get; set; }
    public bool IsActive { get; set; }
}
