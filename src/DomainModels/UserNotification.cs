/*
 * Notification for a user, with a type, a string-to-string content map, and a Seen time that stays
 * null until set. AddContactDetailsToContent writes a contact's details into that map.
 */
using System;
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class UserNotification : Entity
{
    public string UserId { get; set; } = string.Empty;
    public NotificationType? NotificationType { get; set; }

    public Dictionary<string, string>? Content { get; set; }
    public DateTime? Seen { get; set; }

    public virtual User? User { get; set; }
    
    public UserNotification AddContactDetailsToContent(Contact contact)
    {
        // Creates the map if it is null, then overwrites any existing contact keys, and returns
        // this so calls can be chained.
        Content ??= new Dictionary<string, string>();
        
        Content["contactId"] = contact.Id;
        // Trim removes the joining space when one name part is empty, so a first name of Ann with
        // no last name gives Ann. A missing photo or phone number is stored as an empty string.
        Content["contactName"] = $"{contact.FirstName} {contact.LastName}".Trim();
        Content["contactPhotoUrl"] = contact.PhotoUrl ?? string.Empty;
        Content["contactPhone"] = contact.Phone ?? string.Empty;
        Content["contactMobilePhone"] = contact.MobilePhone ?? string.Empty;
        
        return this;
    }
}
