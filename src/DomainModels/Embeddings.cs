/*
 * Pairs a single word with its float vector, stored as an Entity with no logic.
 */
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class Embeddings : Entity
    {
        public string Word { get; set; }
        public float[] Embedding { get; set; }
    }
}
