/*
 * Lists the ten known user features in a fixed read-only list and indexes them by code for lookups
 * that trim the input and ignore case. Each entry pairs a code with a display name, a
 * CountLicensed flag and an optional provisioner name, which is null for several entries. IsKnown,
 * TryGet and GetOrNull all reject null or blank codes before the dictionary is touched, and
 * GetOrNull builds on TryGet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CYVITIX.Service.Datastore.Postgres.Constants;

public static class UserFeatureCatalog
{
    public static readonly IReadOnlyList<UserFeatureDefinition> All = new ReadOnlyCollection<UserFeatureDefinition>(new UserFeatureDefinition[]
    {
        new("rocket-cell",     "Rocket Cell",          countLicensed: true,  provisioner: null),
        new("rp4s-rocketpbx",  "RocketPBX",            countLicensed: true,  provisioner: "rocketpbx"),
        new("voip-rocketpbx",  "RocketPBX VoIP",       countLicensed: true,  provisioner: "rocketpbx-voip"),
        new("rp4s-twilio",     "Twilio RP4S",          countLicensed: true,  provisioner: "twilio"),
        new("rocket-video",    "Rocket Video",         countLicensed: true,  provisioner: "rocketvc"),
        new("rcca",            "RCCA",                 countLicensed: true,  provisioner: null),
        new("rocketscribe",    "RocketScribe",         countLicensed: true,  provisioner: null),
        new("telnyx-voip",     "Telnyx VoIP",          countLicensed: true,  provisioner: "telnyx"),
        new("three-cx",        "ThreeCX",              countLicensed: true,  provisioner: null),
        new("five-nine",       "FiveNine",             countLicensed: true,  provisioner: null),
    });

    /// <summary>
    /// Static initializers run in textual order, so this must stay below All or ToDictionary would
    /// read a null list; ToDictionary also throws on two codes that differ only in case, which
    /// would fail the type's initialization.
    /// </summary>
    private static readonly Dictionary<string, UserFeatureDefinition> ByCode =
        All.ToDictionary(f => f.Code, StringComparer.OrdinalIgnoreCase);

    public static bool IsKnown(string code)
        => !string.IsNullOrWhiteSpace(code) && ByCode.ContainsKey(code.Trim());

    public static bool TryGet(string code, out UserFeatureDefinition definition)
    {
        // The out value has to be set before the early return, so callers get null for a blank
        // code as well as for an unknown one.
        definition = null;
        if (string.IsNullOrWhiteSpace(code))
            return false;
        // Trimming lets " RCCA " find the "rcca" entry, since the dictionary compares keys
        // ignoring case.
        return ByCode.TryGetValue(code.Trim(), out definition);
    }

    public static UserFeatureDefinition GetOrNull(string code)
        => TryGet(code, out var d) ? d : null;
}

/// <summary>
/// Immutable description of one feature, set once through the constructor; Provisioner may be null.
/// </summary>
public sealed class UserFeatureDefinition
{
    public UserFeatureDefinition(string code, string displayName, bool countLicensed, string provisioner)
    {
        Code = code;
        DisplayName = displayName;
        CountLicensed = countLicensed;
        Provisioner = provisioner;
    }

    public string Code { get; }
    public string DisplayName { get; }
    public bool CountLicensed { get; }
    public string Provisioner { get; }
}
