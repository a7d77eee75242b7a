/*
 * Attachment outcome with explicit values; Added is 0, so it is the default.
 */
namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    public enum AttachmentStatus
    {
        Added = 0,
        NoAttachment = 1,
        Failed = 2
    }
}
