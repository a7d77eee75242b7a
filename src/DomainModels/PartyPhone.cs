using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

/// <summary>
/// A phone number of a party, stored in E.164 form.
/// </summary>
public class PartyPhone : EntityV2
{
    public Guid PartyId { get; set; }
    public string PhoneE164 { get; set; } = string.Empty;
    public string Label { get; set; }
    public PhoneNumberType PhoneType { get; set; }

    public virtual Party Party { get; set; }
}
