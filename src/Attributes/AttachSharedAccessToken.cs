using System;

namespace CYVITIX.Service.Base.Attributes
{
    /// <summary>
    /// Only one instance per property, and subclasses overriding the property still carry it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class AttachSharedAccessToken : Attribute
    {
        /// <summary>
        /// Null means no custom expiration was given; only the int constructor sets it.
        /// </summary>
        public int? CustomExpirationHours { get; set; }

        /// <summary>
        /// Write access is not supported for security reasons.
        /// All signed URLs are read-only (GET-only).
        /// </summary>
        [Obsolete("Write access is not supported. All signed URLs are read-only for security.")]
        public bool AllowWrite { get; set; } = false;

        /// <summary>
        /// Custom permissions are not supported for security reasons.
        /// All signed URLs use GET-only permissions.
        /// </summary>
        [Obsolete("Custom permissions are not supported. All signed URLs are read-only for security.")]
        public string CustomPermissions { get; set; }

        public AttachSharedAccessToken()
        {
        }

        public AttachSharedAccessToken(int customExpirationHours)
        {
            // Accepted range is 1 to 24 hours inclusive; 0, negatives and 25 or more throw.
            if (customExpirationHours <= 0 || customExpirationHours > 24)
                throw new ArgumentOutOfRangeException(nameof(customExpirationHours), "Expiration hours must be between 1 and 24");
            CustomExpirationHours = customExpirationHours;
        }
    }
}
