using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.Models.Team.CacheDto;

/// <summary>
/// A team as the team caches hold it: the team's own fields with its members, hunt groups and
/// default phone number folded in (see TeamExtensionForDto.ToTeamDto).
/// </summary>
public class TeamDto : Entity
{
    public string Name { get; set; }
    public string Route { get; set; }
    public CallMedium DeviceType { get; set; }
    public string OwnerId { get; set; }
    public string Colour { get; set; }
    public int MemberCount { get; set; }
    public bool EnableCallDiverting { get; set; }
    public bool EnableNoAnswerDivert { get; set; }
    public bool EnableVoicemail { get; set; }
    public List<string> VoicemailEmailList { get; set; }
    public string CallDivertingNumber { get; set; }
    public PhoneNumberDto Number { get; set; }
    public MemberDto[] Members { get; set; }
    public HuntGroupDto[] HuntGroups { get; set; }
}

/// <summary>
/// All of a tenant's teams, cached as one entry per tenant.
/// </summary>
public class TeamsData : Entity
{
    public TeamDto[] Teams { get; set; }
}

/// <summary>
/// A team member or a hunt-group member.
/// </summary>
public class MemberDto
{
    public string UserId { get; set; }
    public string Role { get; set; }
    public int OrderIndex { get; set; }
}

public class HuntGroupDto
{
    public string Id { get; set; }
    public string TeamId { get; set; }
    public string Name { get; set; }
    public string Route { get; set; }
    public string Colour { get; set; }
    public MemberDto[] Members { get; set; }
}

/// <summary>
/// The team's phone number, which GetTeamByPhoneNo matches on.
/// </summary>
public class PhoneNumberDto
{
    public string Number { get; set; }
}
