namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    /// <summary>
    /// Extension methods for PhoneNumberAllocationType enum
    /// </summary>
    public static class PhoneNumberAllocationTypeExtensions
    {
        /// <summary>
        /// Converts the enum value to its string representation for database storage
        /// </summary>
        public static string ToStorageString(this PhoneNumberAllocationType value)
        {
            // Each named member maps to a fixed code, with Any stored as "*". Any other value
            // falls back to its enum name, so renaming a member changes what is written for it.
            return value switch
            {
                PhoneNumberAllocationType.Any => "*",
                PhoneNumberAllocationType.RC => "RC",
                PhoneNumberAllocationType.RCCA => "RCCA",
                PhoneNumberAllocationType.RocketPBX => "RocketPBX",
                PhoneNumberAllocationType.Telnyx => "Telnyx",
                PhoneNumberAllocationType.Twilio => "Twilio",
                _ => value.ToString()
            };
        }

        /// <summary>
        /// Converts the string value to its corresponding enum or returns Any if no valid enum is found
        /// </summary>
        public static bool TryParse(string storage, out PhoneNumberAllocationType value)
        {
            // Matching is exact and case-sensitive, so "rc" or " RC" fails. Anything unmatched,
            // including null, returns false with value set to Any.
            switch (storage)
            {
                // "*" is the only code that parses to Any while returning true, which lets callers
                // tell a stored wildcard apart from a failed parse.
                case "*":
                    value = PhoneNumberAllocationType.Any;
                    return true;
                case "RC":
                    value = PhoneNumberAllocationType.RC;
                    return true;
                case "RCCA":
                    value = PhoneNumberAllocationType.RCCA;
                    return true;
                case "RocketPBX":
                    value = PhoneNumberAllocationType.RocketPBX;
                    return true;
                case "Telnyx":
                    value = PhoneNumberAllocationType.Telnyx;
                    return true;
                case "Twilio":
                    value = PhoneNumberAllocationType.Twilio;
                    return true;
                default:
                    value = PhoneNumberAllocationType.Any;
                    return false;
            }
        }
    }
}
