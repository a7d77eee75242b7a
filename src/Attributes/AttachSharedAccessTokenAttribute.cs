using System;

namespace CYVITIX.Service.Datastore.Postgres.Attributes
{
    /// <summary>
    /// Attribute to automatically attach shared access tokens to properties
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class AttachSharedAccessTokenAttribute : Attribute
    {
        /// <summary>
        /// Custom expiration hours for the token
        /// </summary>
        public int? CustomExpirationHours { get; set; }

        /// <summary>
        /// Whether the token should allow write operations (defaults to false)
        /// </summary>
        public bool AllowWrite { get; set; } = false;

        /// <summary>
        /// Custom permissions for the token
        /// </summary>
        public string? CustomPermissions { get; set; }

        /// <summary>
        /// Leaves CustomExpirationHours null, so no custom lifetime is set.
        /// </summary>
        public AttachSharedAccessTokenAttribute()
        {
        }

        /// <summary>
        /// Takes any int as given, including zero or a negative number; nothing here checks the
        /// range.
        /// </summary>
        public AttachSharedAccessTokenAttribute(int customExpirationHours)
        {
            // Only this constructor sets a lifetime without a named argument.
            CustomExpirationHours = customExpirationHours;
        }
    }
}
