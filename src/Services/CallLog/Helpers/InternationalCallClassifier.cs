using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.Services.CallLog.Helpers
{
    /// <summary>
    /// Classifies incoming calls as domestic (UK) or international.
    /// UK phone numbers always start with country code "44".
    /// </summary>
    public static class InternationalCallClassifier
    {
        /// <summary>
        /// Compared with the output of GetCountryCode, which never includes the leading '+'.
        /// </summary>
        private const string UKCountryCode = "44";
        
        /// <summary>
        /// Mapping of country codes to country names.
        /// Country codes have different lengths: 
        /// - 1 digit codes (e.g., "1", "7")
        /// - 2 digit codes (e.g., "49", "44", "65")
        /// - 3 digit codes (e.g., "353", "971", "972")
        /// </summary>
        private static readonly Dictionary<string, string> CountryCodeToName = new()
        {
            { "1", "US/Canada" },
            { "7", "Russia" },
            { "20", "Egypt" },
            { "27", "South Africa" },
            { "30", "Greece" },
            { "31", "Netherlands" },
            { "32", "Belgium" },
            { "33", "France" },
            { "34", "Spain" },
            { "36", "Hungary" },
            { "39", "Italy" },
            { "40", "Romania" },
            { "41", "Switzerland" },
            { "43", "Austria" },
            { "44", "United Kingdom" },
            { "45", "Denmark" },
            { "46", "Sweden" },
            { "47", "Norway" },
            { "48", "Poland" },
            { "49", "Germany" },
            { "52", "Mexico" },
            { "55", "Brazil" },
            { "61", "Australia" },
            { "64", "New Zealand" },
            { "65", "Singapore" },
            { "81", "Japan" },
            { "82", "South Korea" },
            { "86", "China" },
            { "91", "India" },
            { "353", "Ireland" },
            { "971", "UAE" },
            { "972", "Israel" },
        };

        /// <summary>
        /// Check if a phone number is an international call (not UK)
        /// </summary>
        public static bool IsInternationalCall(string phoneE164)
        {
            // Null or empty numbers count as domestic, because IsDomesticCall is the exact
            // negation of this method.
            if (string.IsNullOrEmpty(phoneE164))
                return false;
                
            // Any code other than "44" counts as international, including unrecognised prefixes.
            return !string.Equals(GetCountryCode(phoneE164), UKCountryCode, StringComparison.OrdinalIgnoreCase);
        }
        
        /// <summary>
        /// Check if a phone number is a domestic call (UK)
        /// </summary>
        public static bool IsDomesticCall(string phoneE164)
        {
            return !IsInternationalCall(phoneE164);
        }
        
        /// <summary>
        /// Extract country code from phone number
        /// Country codes can be 1-3 digits depending on the country
        /// </summary>
        public static string GetCountryCode(string phoneE164)
        {
            if (string.IsNullOrEmpty(phoneE164))
                return string.Empty;
            
            // Only leading '+' characters are removed. Spaces or a "00" prefix are left in place
            // and change which code matches.
            var digits = phoneE164.TrimStart('+');
            
            // Try to find the country code by matching against known codes
            // First try 3-digit codes
            if (digits.Length >= 3)
            {
                var threeDigit = digits.Substring(0, 3);
                if (CountryCodeToName.ContainsKey(threeDigit))
                    return threeDigit;
            }
            
            // Then try 2-digit codes
            if (digits.Length >= 2)
            {
                var twoDigit = digits.Substring(0, 2);
                if (CountryCodeToName.ContainsKey(twoDigit))
                    return twoDigit;
            }
            
            // Finally try single-digit codes
            if (digits.Length >= 1)
            {
                var single = digits.Substring(0, 1);
                if (CountryCodeToName.ContainsKey(single))
                    return single;
            }
            
            // If no known code found, return first 2 digits as best guess
            return digits.Length >= 2 ? digits.Substring(0, 2) : digits;
        }
        
        /// <summary>
        /// Get country name from code
        /// </summary>
        public static string GetCountryName(string countryCode)
        {
            // Codes not in the table come back as, for example, "Unknown (99)".
            return CountryCodeToName.TryGetValue(countryCode, out var name) 
                ? name 
                : $"Unknown ({countryCode})";
        }
        
        /// <summary>
        /// Get country breakdown of international calls for a list of calls
        /// </summary>
        public static Dictionary<string, int> GetCountryBreakdown(IEnumerable<CYVITIX.Service.Datastore.Postgres.DomainModels.CallLog> calls)
        {
            // Keys are country codes without '+', and values are counts of international calls
            // only.
            var breakdown = new Dictionary<string, int>();
            
            foreach (var call in calls)
            {
                // Calls with no customer phone are skipped, so they appear in neither the domestic
                // nor the international counts here.
                if (string.IsNullOrEmpty(call.CustomerPhone))
                    continue;
                    
                if (IsInternationalCall(call.CustomerPhone))
                {
                    var countryCode = GetCountryCode(call.CustomerPhone);
                    
                    if (!breakdown.ContainsKey(countryCode))
                        breakdown[countryCode] = 0;
                        
                    breakdown[countryCode]++;
                }
            }
            
            return breakdown;
        }
        
        /// <summary>
        /// Serialize country breakdown to JSON string for storage
        /// </summary>
        public static string SerializeCountryBreakdown(Dictionary<string, int> breakdown)
        {
            // The output uses the codes as JSON property names, for example {"33":4,"1":2}.
            // DeserializeCountryBreakdown reads this same shape back.
            return System.Text.Json.JsonSerializer.Serialize(breakdown);
        }
        
        /// <summary>
        /// Deserialize country breakdown from JSON string
        /// </summary>
        public static Dictionary<string, int> DeserializeCountryBreakdown(string json)
        {
            // Null, empty or literal "null" input gives an empty dictionary. Other invalid JSON
            // makes JsonSerializer throw.
            if (string.IsNullOrEmpty(json))
                return new Dictionary<string, int>();
                
            return System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, int>>(json) 
                ?? new Dictionary<string, int>();
        }
        
        /// <summary>
        /// Get the country code with the most international calls
        /// </summary>
        public static string GetTopInternationalCountry(IEnumerable<CYVITIX.Service.Datastore.Postgres.DomainModels.CallLog> calls)
        {
            var breakdown = GetCountryBreakdown(calls);
                
            // With no international calls the default pair is returned, so the key is null rather
            // than empty.
            var topCountry = breakdown.OrderByDescending(kvp => kvp.Value).FirstOrDefault();
            
            return topCountry.Key;
        }
        
        /// <summary>
        /// Get statistics about domestic vs international calls
        /// </summary>
        public static InternationalCallStats GetStats(IEnumerable<CYVITIX.Service.Datastore.Postgres.DomainModels.CallLog> calls)
        {
            var callList = calls.ToList();
            // A null phone is passed as "" and so is always counted as domestic. Domestic plus
            // international therefore always equals TotalCalls.
            var domesticCalls = callList.Where(c => IsDomesticCall(c.CustomerPhone ?? "")).ToList();
            // This re-runs the classification instead of using the remainder of callList, which
            // gives the same split.
            var internationalCalls = callList.Where(c => IsInternationalCall(c.CustomerPhone ?? "")).ToList();
            
            return new InternationalCallStats
            {
                TotalCalls = callList.Count,
                DomesticCalls = domesticCalls.Count,
                InternationalCalls = internationalCalls.Count,
                DomesticCallDurationSeconds = domesticCalls.Sum(c => c.CallDurationSeconds),
                InternationalCallDurationSeconds = internationalCalls.Sum(c => c.CallDurationSeconds),
                CountryBreakdown = GetCountryBreakdown(callList),
                TopInternationalCountry = GetTopInternationalCountry(callList)
            };
        }
    }
    
    /// <summary>
    /// Statistics about domestic vs international calls
    /// </summary>
    public record InternationalCallStats
    {
        /// <summary>Total number of calls analyzed</summary>
        public int TotalCalls { get; init; }
        
        /// <summary>Number of domestic (UK) calls</summary>
        public int DomesticCalls { get; init; }
        
        /// <summary>Number of international calls</summary>
        public int InternationalCalls { get; init; }
        
        /// <summary>Total duration of domestic calls in seconds</summary>
        public int DomesticCallDurationSeconds { get; init; }
        
        /// <summary>Total duration of international calls in seconds</summary>
        public int InternationalCallDurationSeconds { get; init; }
        
        /// <summary>Breakdown of call count by country </summary>
        public Dictionary<string, int> CountryBreakdown { get; init; } = new();
        
        /// <summary>Country code with the most international calls</summary>
        public string TopInternationalCountry { get; init; } = string.Empty;
    }
}
