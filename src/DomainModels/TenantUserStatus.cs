/*
 * Per-tenant user status row (name, colour, availability flags, sort order) that converts to and
 * from the StatusSetting model. FromStatusSetting keeps the setting's id only when that id parses
 * as a Guid, and ToStatusSetting turns the Guid back into a string.
 */
using System;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Models.User.Settings;

namespace CYVITIX.Service.Datastore.Postgres.DomainModels;

public class TenantUserStatus : EntityV2
{
    public string Name { get; set; } = string.Empty;
    public string Colour { get; set; } = "#4caf50";
    public bool Archived { get; set; }
    public bool IsSelectable { get; set; } = true;
    public bool IsSystem { get; set; }
    public bool IsAvailable { get; set; }
    public bool IsAwayFromDesk { get; set; }
    public int SortOrder { get; set; }

    /// <summary>
    /// Adds the tenant code and a UTC creation time, which the setting does not carry.
    /// </summary>
    public static TenantUserStatus FromStatusSetting(StatusSetting setting, string tenantCode)
    {
        var model = new TenantUserStatus
        {
            Name = setting.Name,
            Colour = setting.Colour,
            Archived = setting.Archived,
            IsSelectable = setting.IsSelectable,
            IsSystem = setting.IsSystem,
            IsAvailable = setting.IsAvailable,
            IsAwayFromDesk = setting.IsAwayFromDesk,
            TenantCode = tenantCode,
            CreatedDate = DateTime.UtcNow
        };

        // An id that is missing or not a valid Guid is ignored without throwing, and Id stays as
        // the base entity left it.
        if (Guid.TryParse(setting.Id, out var parsed))
        {
            model.Id = parsed;
        }

        return model;
    }

    /// <summary>
    /// SortOrder is not copied in either direction, and FromStatusSetting never sets it, so a row
    /// built from a setting has SortOrder 0.
    /// </summary>
    public StatusSetting ToStatusSetting()
    {
        return new StatusSetting
        {
            Id = Id.ToString(),
            Name = Name,
            Colour = Colour,
            Archived = Archived,
            IsSelectable = IsSelectable,
            IsSystem = IsSystem,
            IsAvailable = IsAvailable,
            IsAwayFromDesk = IsAwayFromDesk
        };
    }
}
