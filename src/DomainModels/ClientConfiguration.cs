/*
 * Holds one client's settings as an Entity: scopes, redirect and CORS lists, grant types, token
 * lifetimes, logout endpoints and secrets. Most flags and lifetimes are nullable, so an unset
 * value can be told apart from false or zero. The array properties start as empty arrays rather
 * than null, so code reading them can enumerate them without a null check unless something assigns
 * null. No member computes or validates anything, and the nested ClientSecret and ClientProperties
 * types carry [NotMapped].
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    public class ClientConfiguration : Entity
    {
        /// <summary>
        /// Array.Empty returns one shared zero-length instance, so adding a scope means assigning a
        /// new array, not growing this one.
        /// </summary>
        public string[] AllowedScopes { get; set; } = Array.Empty<string>();

        public string[] RedirectUris { get; set; } = Array.Empty<string>();

        public string[] PostLogoutRedirectUris { get; set; } = Array.Empty<string>();

        public string[] AllowedCorsOrigins { get; set; } = Array.Empty<string>();

        public string[] AllowedGrantTypes { get; set; } = Array.Empty<string>();

        public string[] Claims { get; set; } = Array.Empty<string>();

        public bool? Enabled { get; set; }
        public string ClientId { get; set; }
        public string ProtocolType { get; set; }
        public bool? RequireClientSecret { get; set; }
        public string ClientName { get; set; }
        public string ClientUri { get; set; }
        public string LogoUri { get; set; }
        public bool? RequireConsent { get; set; }
        public bool? AllowRememberConsent { get; set; }
        public bool? RequirePkce { get; set; }
        public bool? AllowPlainTextPkce { get; set; }
        public bool? AllowAccessTokensViaBrowser { get; set; }

        public string FrontChannelLogoutUri { get; set; }
        public bool? FrontChannelLogoutSessionRequired { get; set; }

        public string BackChannelLogoutUri { get; set; }
        public bool? BackChannelLogoutSessionRequired { get; set; }

        public bool? AllowOfflineAccess { get; set; }

        public bool? AlwaysIncludeUserClaimsInIdToken { get; set; }
        public int? IdentityTokenLifetime { get; set; }
        public int? AccessTokenLifetime { get; set; }
        public int? AuthorizationCodeLifetime { get; set; }
        public int? AbsoluteRefreshTokenLifetime { get; set; }
        public int? SlidingRefreshTokenLifetime { get; set; }
        /// <summary>
        /// Unlike the other lifetimes, this is held as a string rather than an int, so any parsing
        /// into a duration happens outside this class.
        /// </summary>
        public string ConsentLifetime { get; set; }
        /// <summary>
        /// This is the only setting here that is a non-nullable int, so an unset value reads as 0
        /// rather than null.
        /// </summary>
        public int RefreshTokenUsage { get; set; }
        public bool? UpdateAccessTokenClaimsOnRefresh { get; set; }
        public int? RefreshTokenExpiration { get; set; }
        public int? AccessTokenType { get; set; }
        public bool? EnableLocalLogin { get; set; }
        public bool? IncludeJwtId { get; set; }
        public bool? AlwaysSendClientClaims { get; set; }
        public string ClientClaimsPrefix { get; set; }
        public string PairWiseSubjectSalt { get; set; }

        public string[] IdentityProviderRestrictions { get; set; } = Array.Empty<string>();

        public ClientSecret[] ClientSecrets { get; set; } = Array.Empty<ClientSecret>();


        /// <summary>
        /// Has no initializer, unlike the array properties, so it is null until assigned.
        /// </summary>
        public ClientProperties Properties { get; set; }

        /// <summary>
        /// An empty nested type; NotMapped keeps EF Core from treating it as an entity of its own.
        /// </summary>
        [NotMapped]
        public class ClientProperties { }

        /// <summary>
        /// Expiration is nullable, so a secret can exist with no expiry recorded in this type.
        /// </summary>
        [NotMapped]
        public class ClientSecret
        {
            public string Description { get; set; }
            public string Value { get; set; }
            public DateTime? Expiration { get; set; }
            public string Type { get; set; }
        }
    }
}
