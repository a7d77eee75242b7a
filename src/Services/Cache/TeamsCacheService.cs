/*
 * Keeps each tenant's teams as an array of TeamDto in Redis and answers team, member and
 * hunt-group lookups from that array. GetTeamsByTenantCode is the single read path: every public
 * lookup and both update methods call it, either directly or through GetTeamById, so a cache miss
 * on any of them triggers a database rebuild. On a miss it loads the tenant's teams, team members,
 * hunt groups, hunt-group members and team phone numbers, joins them per team in memory, and
 * writes the result back through SetTeamsInCache. The update methods read the whole array, change
 * one entry and write the whole array back.
 */
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Team.CacheDto;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public class TeamsCacheService : ITeamsCacheService
{
    /// <summary>
    /// One repository per table read on a cache miss; each query in GetTeamsByTenantCode filters by
    /// tenant code and IsDeleted.
    /// </summary>
    private readonly IEntityRepository<Team> _teamRepository;
    private readonly IEntityRepository<TeamMember> _teamMembersRepository;
    private readonly IEntityRepository<TeamHuntGroup> _teamHuntGroupRepository;
    private readonly IEntityRepository<HuntGroupMember> _huntGroupMembersRepository;
    private readonly IEntityRepository<TenantPhoneNumber> _phoneNumberRepository;
    private readonly ILogger _logger;
    private readonly IRedisCacheService _cacheService;

    public TeamsCacheService(IEntityRepository<Team> teamRepository, IEntityRepository<TeamMember> teamMembersRepository, IEntityRepository<TeamHuntGroup> teamHuntGroupRepository, IEntityRepository<HuntGroupMember> huntGroupMembersRepository, IEntityRepository<TenantPhoneNumber> phoneNumberRepository, ILogger<TeamsCacheService> logger, IRedisCacheService cacheService)
    {
        _phoneNumberRepository = phoneNumberRepository;
        _teamRepository = teamRepository;
        _teamMembersRepository = teamMembersRepository;
        _teamHuntGroupRepository = teamHuntGroupRepository;
        _huntGroupMembersRepository = huntGroupMembersRepository;
        _logger = logger;
        _cacheService = cacheService;
    }

    public async Task<TeamDto[]> GetTeamsByTenantCode(string tenantCode)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            _logger.LogError("Tenant code is required.");
            throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
        }
        // An empty result is treated like a miss, so a tenant whose cached array is empty still
        // goes to the database.
        var teamsData = await _cacheService.GetAllItemsAsync<TeamDto>(tenantCode).ConfigureAwait(false);

        if (teamsData == null || !teamsData.Any())
        {
            // All five queries leave out soft-deleted rows. They run even when the tenant has no
            // teams.
            var teamsFromDb = await _teamRepository.GetAsync(t => t.TenantCode == tenantCode && t.IsDeleted == false).ConfigureAwait(false);
            var allTeamMembers = await _teamMembersRepository.GetAsync(me => me.TenantCode == tenantCode && me.IsDeleted == false).ConfigureAwait(false);
            var allHuntGroups = await _teamHuntGroupRepository.GetAsync(hg => hg.TenantCode == tenantCode && hg.IsDeleted == false).ConfigureAwait(false);
            var allHuntGroupMembers = await _huntGroupMembersRepository.GetAsync(hg => hg.TenantCode == tenantCode && hg.IsDeleted == false).ConfigureAwait(false);
            var teamPhoneNumbers = await _phoneNumberRepository.GetAsync(p => p.TenantCode == tenantCode && p.UsedByType == PhoneNumberUsageType.Team && p.IsDeleted == false).ConfigureAwait(false);
            // With no live teams nothing is written to the cache, so the next call for this tenant
            // runs all five queries again.
            if (teamsFromDb != null && teamsFromDb.Any())
            {
                // Has one slot per database team, filled in the repository's order, so the DTO
                // array keeps that order.
                var teamsDto = new TeamDto[teamsFromDb.Length];

                for (int i = 0; i < teamsFromDb.Length; i++)
                {
                    var currentTeam = teamsFromDb[i];
                    // Each team scans the full member, hunt-group and phone lists in memory, so
                    // the work grows with teams times rows; for example, 20 teams and 500 members
                    // mean 10,000 comparisons for members alone.
                    var teamMembersForCurrentTeam = allTeamMembers.Where(t => t.TeamId == currentTeam.Id).ToArray();
                    var huntGroupsForCurrentTeam = allHuntGroups.Where(hg => hg.TeamId == currentTeam.Id).ToArray();
                    // Phone numbers are attached to the entity itself before conversion. They are
                    // matched by UsedById because the query already kept only numbers used by
                    // teams.
                    currentTeam.PhoneNumbers = teamPhoneNumbers.Where(p => p.UsedById == currentTeam.Id).ToList();

                    // Hunt-group members are passed for the whole tenant rather than filtered to
                    // this team, so ToTeamDto receives them unsplit.
                    TeamDto convertedTeamsDto = currentTeam.ToTeamDto(teamMembersForCurrentTeam, huntGroupsForCurrentTeam, allHuntGroupMembers);
                    teamsDto[i] = convertedTeamsDto;
                }
                await SetTeamsInCache(tenantCode, teamsDto).ConfigureAwait(false);
                return teamsDto;
            }
        }
        return teamsData.ToArray();
    }

    /// <summary>
    /// tenantCode is only validated here; CacheAsync receives just the array, so the stored key
    /// does not come from this argument.
    /// </summary>
    public async Task<bool> SetTeamsInCache(string tenantCode, TeamDto[] teams)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            _logger.LogError("Tenant code is required.");
            throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
        }
        if (teams == null)
        {
            _logger.LogError("teams is required.");
            throw new ArgumentNullException(nameof(teams), "teams object cannot be null.");
        }
        return await _cacheService.CacheAsync(teams).ConfigureAwait(false);
    }

    /// <summary>
    /// Replaces the cached team whose Id matches team.Id by removing it and appending the new one,
    /// so the updated team moves to the end of the array; updating A in [A,B,C] gives [B,C,A']. It
    /// returns false and writes nothing when no team has that Id, so it never adds a new team.
    /// </summary>
    public async Task<bool> UpdateTeamInCache(string tenantCode, TeamDto team)
    {
        var teamsData = await GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (teamsData != null)
        {
            var existingTeam = teamsData.FirstOrDefault(t => t.Id == team.Id);
            if (existingTeam != null)
            {
                var updatedTeams = teamsData.ToList();
                updatedTeams.Remove(existingTeam);
                updatedTeams.Add(team);
                await SetTeamsInCache(tenantCode, updatedTeams.ToArray()).ConfigureAwait(false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks for a cached TeamsData entry before evicting it, and returns true whether or not one
    /// was there.
    /// </summary>
    private async Task<bool> RemoveTeamsCacheByTenantCode(string tenantCode)
    {
        var teamsData = await _cacheService.TryGetAsync<TeamsData>(tenantCode).ConfigureAwait(false);
        if (teamsData != null)
        {
            await _cacheService.CacheEvictAsync<TeamsData>(tenantCode).ConfigureAwait(false);
        }
        return true;
    }

    /// <summary>
    /// Returns null when no team has this Id.
    /// </summary>
    public async Task<TeamDto?> GetTeamById(string tenantCode, string teamId)
    {
        var cachedTeamsData = await GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (cachedTeamsData != null)
        {
            return cachedTeamsData.FirstOrDefault(t => t.Id == teamId);
        }
        return new TeamDto();
    }

    public async Task<TeamDto?> GetTeamByPhoneNo(string tenantCode, string teamPhoneNo)
    {
        var cachedTeamsData = await GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (cachedTeamsData != null)
        {
            // This compares the phone number exactly; a team with no number never matches.
            return cachedTeamsData.FirstOrDefault(t => t.Number?.Number == teamPhoneNo);
        }
        return new TeamDto();
    }

    /// <summary>
    /// Exact, case-sensitive match on Route; the first team with that route wins.
    /// </summary>
    public async Task<TeamDto?> GetTeamByRouteCode(string tenantCode, string routeCode)
    {
        var cachedTeamsData = await GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (cachedTeamsData != null)
        {
            return cachedTeamsData.FirstOrDefault(t => t.Route == routeCode);
        }
        return new TeamDto();
    }

    public async Task<MemberDto[]> GetTeamMembersByTeamId(string tenantCode, string teamId)
    {
        var cachedTeamsData = await GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (cachedTeamsData != null)
        {
            // FirstOrDefault gives null when the Id is unknown, and so does the result.
            return cachedTeamsData.FirstOrDefault(t => t.Id == teamId)?.Members;
        }
        return new MemberDto[0];
    }

    public async Task<HuntGroupDto[]> GetHuntGroupsByTeamId(string tenantCode, string teamId)
    {
        var cachedTeamsData = await GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (cachedTeamsData != null)
        {
            return cachedTeamsData.FirstOrDefault(t => t.Id == teamId)?.HuntGroups;
        }
        return new HuntGroupDto[0];
    }
    /// <summary>
    /// GetTeamById returns null for an unknown team, which fails the check below and yields a new
    /// empty HuntGroupDto. A known team that lacks the hunt group yields null instead.
    /// </summary>
    public async Task<HuntGroupDto?> GetHuntGroupById(string tenentCode, string teamId, string huntGroupId)
    {
        var cachedTeamsData = await GetTeamById(tenentCode, teamId).ConfigureAwait(false);
        if (cachedTeamsData != null)
        {
            return cachedTeamsData.HuntGroups?.FirstOrDefault(hg => hg.Id == huntGroupId);
        }
        return new HuntGroupDto();
    }

    /// <summary>
    /// For an unknown hunt group in a known team, the lookup gives null and this method returns an
    /// empty array. For an unknown team, it gets a new HuntGroupDto and returns that object's
    /// Members as constructed.
    /// </summary>
    public async Task<MemberDto[]> GetHuntGroupMembersByHuntGroupId(string tenentCode, string teamId, string huntGroupId)
    {
        var huntGroup = await GetHuntGroupById(tenentCode, teamId, huntGroupId).ConfigureAwait(false);
        if (huntGroup != null && huntGroup != null)
        {
            return huntGroup.Members;
        }
        return new MemberDto[0];
    }

    /// <summary>
    /// Swaps the hunt group in place at the same index, changing the array GetTeamsByTenantCode
    /// returned, then writes the whole array back. When no hunt group has that Id the array is
    /// unchanged but is still re-cached, and the method returns CacheAsync's result rather than a
    /// found flag.
    /// </summary>
    public async Task<bool> UpdateHuntGroup(string tenantCode, HuntGroupDto huntGroup)
    {
        var cachedTeamsData = await GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        var team = cachedTeamsData.FirstOrDefault(td => td.Id == huntGroup.TeamId);
        if (team == null)
        {
            return false;
        }
        var existingHuntGroup = team.HuntGroups.FirstOrDefault(h => h.Id == huntGroup.Id);
        var index = Array.IndexOf(team.HuntGroups, existingHuntGroup);
        if (index >= 0)
        {
            team.HuntGroups[index] = huntGroup;
        }
        return await SetTeamsInCache(tenantCode, cachedTeamsData).ConfigureAwait(false);
    }
    /// <summary>
    /// A fixed 15-day span, not read from configuration.
    /// </summary>
    private TimeSpan? GetTeamsTimeToLive()
    {
        return TimeSpan.FromDays(15);
    }
}
