/*
 * Holds a titled SMS template with a body and a plain-text version of it.
 */
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class SmsTemplate : Entity
    {
        public string Title { get; set; }
        public string Body { get; set; }
        public string PlainBodyText { get; set; }
    }
}
