/*
 * Describes a share of a call record made by a user: a name, a URL, an optional expiry, access
 * entries, bookmarks and a public flag with a password that defaults to empty. The using alias
 * makes Bookmark resolve to the Models.Call type, even though Models.Bookmark is also imported.
 */
using System;
using System.Collections.Generic;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.Bookmark;
using CYVITIX.Service.Datastore.Postgres.Models.Call;
using Bookmark = CYVITIX.Service.Datastore.Postgres.Models.Call.Bookmark;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class SharingRequest : Entity
    {
        public string UserId { get; set; }
        public string CallRecordId { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public List<AccessInfo> AccessInfo { get; set; }
        public List<Bookmark> Bookmarks { get; set; }
        public bool? IsPublic { get; set; }
        public string Password { get; set; } = string.Empty;
    }
}
