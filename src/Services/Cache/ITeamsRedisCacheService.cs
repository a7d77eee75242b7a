/*
 * Declares a tenant-scoped contract for cached team data. A whole-tenant TeamDto array is stored
 * and read, and single teams, members and hunt groups are looked up by team id, route, phone
 * number or hunt-group id.
 */
using CYVITIX.Service.Datastore.Postgres.Models.Team.CacheDto;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public interface ITeamsRedisCacheService
{
    Task<TeamDto[]> GetTeamsByTenantCode(string tenantCode);
    Task<bool> SetTeamsInCache(string tenantCode, TeamDto[] teams);
    Task<TeamDto> GetTeamById(string tenantCode, string teamId);
    Task<TeamDto> GetTeamByRouteCode(string tenantCode, string route);
    Task<TeamDto> GetTeamByPhoneNo(string tenantCode, string teamPhoneNo);
    Task<MemberDto[]> GetTeamMembersByTeamId(string tenantCode, string teamId);
    Task<HuntGroupDto[]> GetHuntGroupsByTeamId(string tenantCode, string teamId);
    Task<HuntGroupDto> GetHuntGroupById(string tenentCode, string teamId, string huntGroupId);
    Task<MemberDto[]>GetHuntGroupMembersByHuntGroupId(string tenentCode, string teamId, string huntGroupId);
}
