/*
 * Serves a tenant's teams, with their members, hunt groups and team phone numbers, from one cached
 * TeamsData entry keyed by tenant code, and builds that entry from the database on a miss.
 * GetTeamsByTenantCode is the entry point for every read and update. The lookups by id, phone
 * number, route code, members and hunt groups all call it and search the returned array in memory.
 * Updates read the whole array, change one team or hunt group, and write the full array back
 * through SetTeamsInCache. That method evicts the old entry before storing the new one with a
 * fifteen-day lifetime.
 */
using Microsoft.Extensions.Logging;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Team.CacheDto;
using CYVITIX.Service.Datastore.Postgres.Repositories;
using StackExchange.Redis;

namespace CYVITIX.Service.Datastore.Postgres.Services.Cache;

public class TeamsRedisCacheService : ITeamsRedisCacheService
{
    private readonly IEntityRepository<Team> _teamRepository;
    private readonly IEntityRepository<TeamMember> _teamMembersRepository;
    private readonly IEntityRepository<TeamHuntGroup> _teamHuntGroupRepository;
    private readonly IEntityRepository<HuntGroupMember> _huntGroupMembersRepository;
    private readonly IEntityRepository<TenantPhoneNumber> _phoneNumberRepository;
    /// <summary>
    /// Holds the single TeamsData entry per tenant; the repositories above are read only when
    /// GetTeamsByTenantCode finds no entry here.
    /// </summary>
    private readonly IEntityCache _cacheService;
    private readonly ILogger _logger;

    public TeamsRedisCacheService(
        IEntityRepository<Team> teamRepository,
        IEntityRepository<TeamMember> teamMembersRepository,
        IEntityRepository<TeamHuntGroup> teamHuntGroupRepository,
        IEntityRepository<HuntGroupMember> huntGroupMembersRepository,
        IEntityRepository<TenantPhoneNumber> phoneNumberRepository,
        ILogger<TeamsRedisCacheService> logger,
        IEntityCache cacheService)
    {
        _phoneNumberRepository = phoneNumberRepository;
        _teamRepository = teamRepository;
        _teamMembersRepository = teamMembersRepository;
        _teamHuntGroupRepository = teamHuntGroupRepository;
        _huntGroupMembersRepository = huntGroupMembersRepository;
        _logger = logger;
        _cacheService = cacheService;
    }

    /// <summary>
    /// Returns the tenant's teams from cache, or builds and caches them from the database. An empty
    /// or null tenant code throws ArgumentNullException. It returns null when neither the cache nor
    /// the database has any team for the tenant.
    /// </summary>
    public async Task<TeamDto[]> GetTeamsByTenantCode(string tenantCode)
    {
        if (string.IsNullOrEmpty(tenantCode))
        {
            _logger.LogError("Tenant code is required.");
            throw new ArgumentNullException(nameof(tenantCode), "Tenant Code cannot be null.");
        }

        _logger.LogInformation("Preparing to FETCH TeamsData from cache. Key: {key}", tenantCode);

        // A cache miss triggers five database reads. Their results are cached, so later calls for
        // the same tenant skip the database until the entry expires or is replaced.
        var teamsData = await _cacheService.TryGetAsync<TeamsData>(tenantCode).ConfigureAwait(false);
        if (teamsData == null)
        {
            _logger.LogInformation("TeamsData for '{tenantCode}' not found in cache", tenantCode);
            // All five queries are limited to the tenant and skip soft-deleted rows. Members and
            // hunt groups are loaded once for the tenant and then split per team below, rather
            // than queried once per team.
            var teamsFromDb = await _teamRepository.GetAsync(t => t.TenantCode == tenantCode && t.IsDeleted == false).ConfigureAwait(false);
            var allTeamMembers = await _teamMembersRepository.GetAsync(me => me.TenantCode == tenantCode && me.IsDeleted == false).ConfigureAwait(false);
            var allHuntGroups = await _teamHuntGroupRepository.GetAsync(hg => hg.TenantCode == tenantCode && hg.IsDeleted == false).ConfigureAwait(false);
            var allHuntGroupMembers = await _huntGroupMembersRepository.GetAsync(hg => hg.TenantCode == tenantCode && hg.IsDeleted == false).ConfigureAwait(false);
            var teamPhoneNumbers = await _phoneNumberRepository.GetAsync(p => p.TenantCode == tenantCode && p.UsedByType == PhoneNumberUsageType.Team && p.IsDeleted == false).ConfigureAwait(false);

            // When the tenant has no live teams, nothing is cached and control falls through to
            // return null, so the next call queries the database again.
            if (teamsFromDb != null && teamsFromDb.Any())
            {
                var teamsDto = new TeamDto[teamsFromDb.Length];
                for (int i = 0; i < teamsFromDb.Length; i++)
                {
                    var currentTeam = teamsFromDb[i];
                    // For a team with Id "t1", this keeps members whose TeamId is "t1"; the next
                    // two lines do the same for hunt groups and for phone numbers whose UsedById
                    // is "t1".
                    var teamMembers = allTeamMembers.Where(t => t.TeamId == currentTeam.Id).ToArray();
                    var huntGroups = allHuntGroups.Where(hg => hg.TeamId == currentTeam.Id).ToArray();
                    // PhoneNumbers is set on the entity itself because ToTeamDto receives only the
                    // team, its members, its hunt groups and the unfiltered hunt group member
                    // list.
                    currentTeam.PhoneNumbers = teamPhoneNumbers.Where(p => p.UsedById == currentTeam.Id).ToList();

                    teamsDto[i] = TeamExtensionForDto.ToTeamDto(currentTeam, teamMembers, huntGroups, allHuntGroupMembers);
                }

                // The write result is not checked, so the built teams are returned even if caching
                // fails.
                await SetTeamsInCache(tenantCode, teamsDto).ConfigureAwait(false);
                return teamsDto;
            }
        }
        return teamsData?.Teams;
    }

    /// <summary>
    /// Replaces the tenant's cached entry with the given array and returns the cache's write
    /// result. An empty array passes the null check and is cached as an empty list of teams.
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

        var teamsData = new TeamsData
        {
            Teams = teams
        };

        _logger.LogInformation("Preparing to SET teams in cache for : {key}", tenantCode);
        // Any existing entry is evicted first. The write below is stored without an id, one entry
        // per tenant, which is where TryGetAsync<TeamsData>(tenantCode) reads it.
        await RemoveTeamsCacheByTenantCode(tenantCode).ConfigureAwait(false);
        // Lifetime comes from GetTeamsTimeToLive, a fixed fifteen days.
        return await _cacheService.CacheAsync(tenantCode, teamsData, GetTeamsTimeToLive(), includeIdInKey: false).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns false when the tenant has no teams or none has team.Id. Otherwise it returns true
    /// after the write, whatever the write reports. The replaced team moves to the end: for [A, B,
    /// C], updating B gives [A, C, B'].
    /// </summary>
    public async Task<bool> UpdateTeamInCache(string tenantCode, TeamDto team)
    {
        var teamsInCache = await this.GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (teamsInCache != null)
        {
            var teamFromCache = teamsInCache.FirstOrDefault(t => t.Id == team.Id);
            if (teamFromCache != null)
            {
                var updatedTeams = teamsInCache.ToList();
                updatedTeams.Remove(teamFromCache);
                updatedTeams.Add(team);

                await this.SetTeamsInCache(tenantCode, updatedTeams.ToArray()).ConfigureAwait(false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads first so eviction runs only when an entry exists; it always returns true.
    /// </summary>
    private async Task<bool> RemoveTeamsCacheByTenantCode(string tenantCode)
    {
        var redisValues = await _cacheService.TryGetAsync<TeamsData>(tenantCode).ConfigureAwait(false);
        if (redisValues != null)
        {
            await _cacheService.CacheEvictAsync<TeamsData>(tenantCode).ConfigureAwait(false);
        }
        return true;
    }

    /// <summary>
    /// Returns null when the tenant has teams but none with this id, and a new empty TeamDto when
    /// the tenant has none.
    /// </summary>
    public async Task<TeamDto?> GetTeamById(string tenantCode, string teamId)
    {
        var teamsInCache = await this.GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (teamsInCache != null)
        {
            return teamsInCache.FirstOrDefault(t => t.Id == teamId);
        }
        return new TeamDto();
    }

    public async Task<TeamDto?> GetTeamByPhoneNo(string tenantCode, string teamPhoneNo)
    {
        var teamsInCache = await this.GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (teamsInCache != null)
        {
            // Matches the team's Number.Number to the given string exactly; a team with no number
            // never matches.
            return teamsInCache.FirstOrDefault(t => t.Number?.Number == teamPhoneNo);
        }
        return new TeamDto();
    }

    public async Task<TeamDto?> GetTeamByRouteCode(string tenantCode, string routeCode)
    {
        var teamsInCache = await this.GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (teamsInCache != null)
        {
            // Exact string match on Route; returns null when no team matches.
            return teamsInCache.FirstOrDefault(t => t.Route == routeCode);
        }
        return new TeamDto();
    }

    /// <summary>
    /// Returns null when no team has this id, the team's Members otherwise, and an empty array when
    /// the tenant has no teams.
    /// </summary>
    public async Task<MemberDto[]?> GetTeamMembersByTeamId(string tenantCode, string teamId)
    {
        var teamsInCache = await this.GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (teamsInCache != null)
        {
            return teamsInCache.FirstOrDefault(t => t.Id == teamId)?.Members;
        }
        return new MemberDto[0];
    }

    public async Task<HuntGroupDto[]?> GetHuntGroupsByTeamId(string tenantCode, string teamId)
    {
        var teamsInCache = await GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        if (teamsInCache != null)
        {
            return teamsInCache.FirstOrDefault(t => t.Id == teamId)?.HuntGroups;
        }
        return new HuntGroupDto[0];
    }

    /// <summary>
    /// Builds on GetTeamById, which returns an empty TeamDto rather than null when the tenant has
    /// no teams. In that case the null-safe search runs over that DTO's HuntGroups.
    /// </summary>
    public async Task<HuntGroupDto?> GetHuntGroupById(string tenentCode, string teamId, string huntGroupId)
    {
        var team = await GetTeamById(tenentCode, teamId).ConfigureAwait(false);
        if (team != null)
        {
            return team.HuntGroups?.FirstOrDefault(hg => hg.Id == huntGroupId);
        }
        return new HuntGroupDto();
    }

    /// <summary>
    /// Returns an empty array only when GetHuntGroupById yields null.
    /// </summary>
    public async Task<MemberDto[]?> GetHuntGroupMembersByHuntGroupId(string tenentCode, string teamId, string huntGroupId)
    {
        var huntGroup = await GetHuntGroupById(tenentCode, teamId, huntGroupId).ConfigureAwait(false);
        if (huntGroup != null)
        {
            return huntGroup.Members;
        }
        return new MemberDto[0];
    }

    /// <summary>
    /// Edits the team object inside the array returned by GetTeamsByTenantCode, then writes the
    /// whole array back. It returns false when no team has huntGroup.TeamId. The replaced hunt
    /// group moves to the end of the team's list, and a hunt group with an unknown Id is simply
    /// appended.
    /// </summary>
    public async Task<bool> UpdateHuntGroup(string tenantCode, HuntGroupDto huntGroup)
    {
        var teams = await GetTeamsByTenantCode(tenantCode).ConfigureAwait(false);
        var team = teams?.FirstOrDefault(td => td.Id == huntGroup.TeamId);
        if (team == null)
        {
            return false;
        }

        var groupToRemove = team.HuntGroups.FirstOrDefault(h => h.Id == huntGroup.Id);
        var huntGroups = team.HuntGroups.ToList();
        huntGroups.Remove(groupToRemove);
        huntGroups.Add(huntGroup);
        team.HuntGroups = huntGroups.ToArray();

        return await SetTeamsInCache(tenantCode, teams).ConfigureAwait(false);
    }

    /// <summary>
    /// Fixed fifteen days; not read from configuration.
    /// </summary>
    private TimeSpan? GetTeamsTimeToLive()
    {
        return TimeSpan.FromDays(15);
    }
}
