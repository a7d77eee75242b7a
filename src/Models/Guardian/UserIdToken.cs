/*
 * Carries a user's id token with its access token, refresh token and expiry as strings that
 * default to empty. Newtonsoft.Json skips the three JsonIgnore audit fields.
 */
using Newtonsoft.Json;
using System;

namespace CYVITIX.Service.Datastore.Postgres.Models.Guardian
{
    public class UserIdToken
    {
        public string Id { get; set; } = string.Empty;

        public string UserId { get; set; } = string.Empty;

        public string AccessToken { get; set; } = string.Empty;

        public string RefreshToken { get; set; } = string.Empty;

        public string ExpiresIn { get; set; } = string.Empty;

        [JsonIgnore]
        public DateTime CreatedDate { get; set; }

        [JsonIgnore]
        public DateTime? LastModifiedDate { get; set; }

        [JsonIgnore]
        public bool IsDeleted { get; set; }
    }
}
