/*
 * Decides from a client's AccessStatus whether it is read-only or deactivated, and picks the
 * message to show for that restriction.
 */
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public static class ClientAccessRules
{
    public const string DefaultReadOnlyMessage = "This tenant is read-only.";
    public const string DefaultDeactivatedMessage = "This tenant is deactivated.";

    /// <summary>
    /// A null client gives false from both checks, because the null-conditional comparison is then
    /// false.
    /// </summary>
    public static bool IsReadOnly(Client? client) => client?.AccessStatus == ClientAccessStatus.ReadOnly;
    public static bool IsDeactivated(Client? client) => client?.AccessStatus == ClientAccessStatus.Deactivated;

    public static string RestrictionMessage(Client client)
    {
        // A non-blank DeactivationReason wins even for read-only clients and is returned trimmed;
        // otherwise the default message is chosen by status.
        if (!string.IsNullOrWhiteSpace(client.DeactivationReason))
            return client.DeactivationReason.Trim();

        return client.AccessStatus == ClientAccessStatus.Deactivated
            ? DefaultDeactivatedMessage
            : DefaultReadOnlyMessage;
    }
}
