/*
 * Declares read access to a tenant's cached teams: the whole team array, or one team by ID, route
 * code or phone number. It also reaches the members and hunt groups nested under a team.
 */
using CYVITIX.Service.Datastore.Postgres.Models.Team.CacheDto;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public interface ITeamsCacheService
{
    Task<TeamDto[]?> GetTeamsByTenantCode(string tenantCode);
    Task<bool> SetTeamsInCache(string tenantCode, TeamDto[] teams);
    Task<TeamDto?> GetTeamById(string tenantCode, string teamId);
    Task<TeamDto?> GetTeamByRouteCode(string tenantCode, string route);
    Task<TeamDto?> GetTeamByPhoneNo(string tenantCode, string teamPhoneNo);
    Task<MemberDto[]?> GetTeamMembersByTeamId(string tenantCode, string teamId);
    Task<HuntGroupDto[]?> GetHuntGroupsByTeamId(string tenantCode, string teamId);
    /// <summary>
    /// A hunt group is addressed through its team, so both teamId and huntGroupId are required.
    /// </summary>
    Task<HuntGroupDto?> GetHuntGroupById(string tenentCode, string teamId, string huntGroupId);
    Task<MemberDto[]?> GetHuntGroupMembersByHuntGroupId(string tenentCode, string teamId, string huntGroupId);
}
