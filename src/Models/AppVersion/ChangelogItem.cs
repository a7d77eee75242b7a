namespace CYVITIX.Service.Datastore.Postgres.Models.AppVersion;

/// <summary>
/// One entry of an app version's changelog.
/// </summary>
public class ChangelogItem
{
}
