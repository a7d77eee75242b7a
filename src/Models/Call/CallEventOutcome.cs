/*
 * Links a call event id to an optional outcome action, with a virtual navigation property to the
 * call event itself.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;
using DomainModels = CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Models.Call;

public class CallEventOutcome
{
    public string? CallEventId { get; set; }
    public ActionType? OutcomeAction { get; set; }

    public virtual DomainModels.CallEvent? CallEvent { get; set; }
}
