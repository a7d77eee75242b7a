/*
 * Holds a titled email template with its body in two forms, Body and BodyPlainText, and no
 * behavior of its own.
 */
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class EmailTemplate : Entity
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public string BodyPlainText { get; set; }
    }
}
