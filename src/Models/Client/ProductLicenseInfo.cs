namespace CYVITIX.Service.Datastore.Postgres.Models.Client;

/// <summary>
/// Represents feature licensing information for a product using a strongly-typed approach
/// </summary>
public class ProductLicenseInfo
{
    /// <summary>
    /// Both lists start empty so IsEnabled and GetPurchasedCount can enumerate them without a null
    /// check.
    /// </summary>
    public ProductLicenseInfo()
    {
        EnabledFeatures = new List<string>();
        Purchased = new List<LicenseCount>();
    }

    /// <summary>
    /// List of enabled boolean features (features without counts)
    /// </summary>
    public List<string> EnabledFeatures { get; set; }

    /// <summary>
    /// List of features with their purchased counts
    /// </summary>
    public List<LicenseCount> Purchased { get; set; }

    /// <summary>
    /// Check if a boolean feature is enabled
    /// </summary>
    public bool IsEnabled(string featureCode)
    {
        // Matching ignores case, so "Recording" and "recording" count as the same feature.
        return EnabledFeatures.Any(f =>
            string.Equals(f, featureCode, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Get purchased count for a countable feature
    /// </summary>
    public int? GetPurchasedCount(string featureCode)
    {
        // Only the first entry with a matching name is used; later duplicates are ignored.
        var purchase = Purchased.FirstOrDefault(p =>
            string.Equals(p.Name, featureCode, StringComparison.OrdinalIgnoreCase));

        // An entry whose Count is negative or null yields null, whereas a feature with no entry
        // yields 0, so callers can tell "no purchase" apart from an unusable count.
        if (purchase is not null)
            return purchase.Count is >= 0 ? purchase.Count : null;

        return 0;
    }
}
