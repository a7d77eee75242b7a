/*
 * Error kinds reported for bulk data uploads: duplicate or invalid data.
 */
namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    public enum DataBulkUploadErrorTypes
    {
        DuplicateDataError,
        InvalidDataError
    }
}
