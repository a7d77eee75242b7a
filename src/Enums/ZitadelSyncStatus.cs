namespace CYVITIX.Service.Datastore.Postgres.Enums;

/// <summary>
/// Zitadel Sync Status
/// </summary>
public enum ZitadelSyncStatus
{
	/// <summary>Pending sync</summary>
	Pending = 0,
	/// <summary>Successfully synced</summary>
	Synced = 1,
	/// <summary>Sync failed</summary>
	Error = 2
}
