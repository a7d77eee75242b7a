namespace CYVITIX.Service.Base.Models;

/// <summary>
/// Cache lifetimes in minutes by entry name (e.g. User, License, TenantSettings,
/// TenantBusinessHour), bound from the host's "RedisTimeToLiveConfiguration" section.
/// </summary>
public class RedisTimeToLiveConfiguration
{
    public Dictionary<string, int?> DurationInMinutes { get; set; } = new();
}
