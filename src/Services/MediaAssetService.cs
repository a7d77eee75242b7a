/*
 * Manages voicemail greetings stored as media assets, where each owner, identified by tenant,
 * owner type and owner id, keeps a list of greetings. At most one greeting per owner is meant to
 * carry both the active and default flags. Writes follow one pattern: clear the flags on the
 * owner's current greetings, then mark a single asset. Deletion is soft: it sets IsDeleted and
 * keeps the row. Every read filters out deleted rows and converts the results to Voicemail models,
 * newest first.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Voicemails;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services;

public class MediaAssetService : IMediaAssetService
{
    /// <summary>
    /// Every query and upsert is scoped by tenant code, while UpdateAsync receives only the entity
    /// it changes.
    /// </summary>
    private readonly IEntityV2Repository<MediaAsset> _mediaAssets;

    public MediaAssetService(IEntityV2Repository<MediaAsset> mediaAssets)
    {
        _mediaAssets = mediaAssets;
    }

    /// <summary>
    /// Adds or updates a greeting and makes it the owner's only active and default greeting.
    /// </summary>
    public async Task SyncVoicemailAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        Voicemail voicemail,
        CancellationToken cancellationToken = default)
    {
        // Clearing runs before the upsert; in the reverse order the new asset would match the
        // deactivation query and lose its flags.
        await DeactivateVoicemailsAsync(tenantCode, ownerType, ownerId, cancellationToken).ConfigureAwait(false);

        var asset = voicemail.ToMediaAsset(tenantCode, ownerType, ownerId);
        asset.IsActive = true;
        asset.IsDefault = true;

        // A blank name is filled from the current UTC time, formatted as year-month-day
        // hour:minute.
        if (string.IsNullOrWhiteSpace(asset.Name))
        {
            asset.Name = $"Voicemail greeting {DateTime.UtcNow:yyyy-MM-dd HH:mm}";
        }

        // Upsert, so a greeting synced again (same id) is updated and made active rather than
        // failing as a duplicate insert.
        await _mediaAssets.UpsertAsync(tenantCode, asset, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Clears IsActive and IsDefault on every non-deleted voicemail of the owner.
    /// </summary>
    public async Task DeactivateVoicemailsAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        CancellationToken cancellationToken = default)
    {
        var voicemails = await _mediaAssets.GetAsync(
            tenantCode,
            a => a.OwnerType == ownerType
                 && a.OwnerId == ownerId
                 && a.Purpose == MediaPurpose.Voicemail
                 && !a.IsDeleted,
            cancellationToken).ConfigureAwait(false);

        // Only rows that have a flag set are written, so greetings that are already inactive get
        // no update.
        foreach (var existing in voicemails.Where(a => a.IsActive || a.IsDefault))
        {
            existing.IsActive = false;
            existing.IsDefault = false;
            existing.ModifiedDate = DateTime.UtcNow;
            await _mediaAssets.UpdateAsync(existing, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Soft-deletes one greeting, but only if it belongs to the given owner and has the voicemail
    /// purpose.
    /// </summary>
    public async Task SoftDeleteByIdAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        string voicemailId,
        CancellationToken cancellationToken = default)
    {
        // An id that is not a GUID is ignored silently and raises no error.
        if (!Guid.TryParse(voicemailId, out var id))
        {
            return;
        }

        var existing = await _mediaAssets.GetAsync(
            tenantCode,
            a => a.OwnerType == ownerType
                 && a.OwnerId == ownerId
                 && a.Purpose == MediaPurpose.Voicemail
                 && a.Id == id
                 && !a.IsDeleted,
            cancellationToken).ConfigureAwait(false);

        // Deleting the active greeting leaves the owner with no active greeting; no other greeting
        // is promoted. A row that is already deleted fails the !IsDeleted filter, so deleting it
        // again does nothing.
        foreach (var asset in existing)
        {
            asset.IsDeleted = true;
            asset.IsActive = false;
            asset.IsDefault = false;
            asset.DeletedDateTime = DateTime.UtcNow;
            asset.ModifiedDate = DateTime.UtcNow;
            await _mediaAssets.UpdateAsync(asset, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// If no non-deleted greeting has this id, the loop still runs and leaves every greeting
    /// inactive.
    /// </summary>
    public async Task SetActiveByIdAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        string voicemailId,
        CancellationToken cancellationToken = default)
    {
        if (!Guid.TryParse(voicemailId, out var id))
        {
            return;
        }

        var assets = await _mediaAssets.GetAsync(
            tenantCode,
            a => a.OwnerType == ownerType
                 && a.OwnerId == ownerId
                 && a.Purpose == MediaPurpose.Voicemail
                 && !a.IsDeleted,
            cancellationToken).ConfigureAwait(false);

        // Flip all to false, then set the target to true.
        foreach (var asset in assets.OrderBy(a => a.Id == id))
        {
            asset.IsActive = asset.Id == id;
            asset.IsDefault = asset.Id == id;
            asset.ModifiedDate = DateTime.UtcNow;
            await _mediaAssets.UpdateAsync(asset, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Returns the owner's non-deleted greetings, newest CreatedDate first, whether or not they are
    /// active.
    /// </summary>
    public async Task<List<Voicemail>> GetVoicemailsAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        CancellationToken cancellationToken = default)
    {
        var assets = await _mediaAssets.GetAsync(
            tenantCode,
            a => a.OwnerType == ownerType
                 && a.OwnerId == ownerId
                 && a.Purpose == MediaPurpose.Voicemail
                 && !a.IsDeleted,
            cancellationToken).ConfigureAwait(false);

        return assets.OrderByDescending(a => a.CreatedDate).ToVoicemails();
    }

    public async Task<IReadOnlyDictionary<string, List<Voicemail>>> GetVoicemailsByOwnerIdsAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        IReadOnlyCollection<string> ownerIds,
        CancellationToken cancellationToken = default)
    {
        // A null or empty id collection returns an empty dictionary without querying.
        if (ownerIds is null || ownerIds.Count == 0)
        {
            return new Dictionary<string, List<Voicemail>>();
        }

        var idList = ownerIds.ToList();
        var assets = await _mediaAssets.GetAsync(
            tenantCode,
            a => a.OwnerType == ownerType
                 && idList.Contains(a.OwnerId)
                 && a.Purpose == MediaPurpose.Voicemail
                 && !a.IsDeleted,
            cancellationToken).ConfigureAwait(false);

        // Owners with no matching greetings get no key, so callers must handle a missing entry.
        // Each owner's list is sorted newest first.
        return assets
            .GroupBy(a => a.OwnerId)
            .ToDictionary(
                g => g.Key,
                g => g.OrderByDescending(a => a.CreatedDate).ToVoicemails());
    }

    public async Task<string?> GetActiveVoicemailUrlAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        CancellationToken cancellationToken = default)
    {
        // If more than one greeting is flagged active, the one with the latest CreatedDate wins.
        var active = (await _mediaAssets.GetAsync(
                tenantCode,
                a => a.OwnerType == ownerType
                     && a.OwnerId == ownerId
                     && a.Purpose == MediaPurpose.Voicemail
                     && a.IsActive
                     && !a.IsDeleted,
                cancellationToken).ConfigureAwait(false))
            .OrderByDescending(a => a.CreatedDate)
            .FirstOrDefault();

        if (active is null)
        {
            return null;
        }

        // In TTS mode the stored message text is returned instead of a URL, falling back to
        // AudioUrl when Message is null. Any other mode returns AudioUrl, which may itself be
        // null.
        return active.PlaybackMode == MediaPlaybackMode.Tts
            ? active.Message ?? active.AudioUrl
            : active.AudioUrl;
    }

    /// <summary>
    /// Uses the same selection as GetActiveVoicemailUrlAsync but returns the whole model.
    /// </summary>
    public async Task<Voicemail?> GetActiveVoicemailAsync(
        string tenantCode,
        MediaOwnerType ownerType,
        string ownerId,
        CancellationToken cancellationToken = default)
    {
        var active = (await _mediaAssets.GetAsync(
                tenantCode,
                a => a.OwnerType == ownerType
                     && a.OwnerId == ownerId
                     && a.Purpose == MediaPurpose.Voicemail
                     && a.IsActive
                     && !a.IsDeleted,
                cancellationToken).ConfigureAwait(false))
            .OrderByDescending(a => a.CreatedDate)
            .FirstOrDefault();

        // Returns null when the owner has no active, non-deleted greeting.
        return active?.ToVoicemail();
    }
}
