/*
 * Sync message kinds for activities: create or delete.
 */
namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    public enum ActivitySyncMessageType
    {
        Create,
        Delete
    }
}
