using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Models.Voicemails;

namespace CYVITIX.Service.Datastore.Postgres.Services;

/// <summary>
/// Unified service for managing all media asset operations (voicemails, logos, screenshots, etc.).
/// </summary>
public interface IMediaAssetService
{
    #region Voicemail Operations

    /// <summary>
    /// Syncs voicemail from API to JSONB: adds if new, deactivates others if necessary.
    /// </summary>
    Task SyncVoicemailAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        Voicemail voicemail,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Deactivates all voicemails for an owner.
    /// </summary>
    Task DeactivateVoicemailsAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Soft deletes a specific voicemail by ID.
    /// </summary>
    Task SoftDeleteByIdAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        string voicemailId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Sets a specific voicemail as active by ID and deactivates all others.
    /// </summary>
    Task SetActiveByIdAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        string voicemailId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all voicemails for an owner.
    /// </summary>
    Task<List<Voicemail>> GetVoicemailsAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all voicemails for multiple owners by their IDs in a single query.
    /// Returns a dictionary keyed by owner ID.
    /// </summary>
    Task<IReadOnlyDictionary<string, List<Voicemail>>> GetVoicemailsByOwnerIdsAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        IReadOnlyCollection<string> ownerIds,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets the active voicemail URL (returns null if no active voicemail).
    /// </summary>
    Task<string?> GetActiveVoicemailUrlAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets the active voicemail object.
    /// </summary>
    Task<Voicemail?> GetActiveVoicemailAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        CancellationToken cancellationToken = default);

    #endregion
}
