/*
 * Session and platform events for the audit log, numbered implicitly from 0.
 */
namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    public enum AuditLogEventType
    {
        Login,
        Logout,
        StatusUpdate,
        Connect,
        Disconnect,
        PlatformAction
    }
}
