/*
 * Builds cache DTOs for a team from the team entity plus separately loaded members, hunt groups
 * and hunt-group members. ToTeamDto copies the team's fields and derives the owner and member
 * count from the member list. It picks the default phone number from team.PhoneNumbers and maps
 * each hunt group through ToHuntGroupDto, which filters the shared hunt-group member array by hunt
 * group id. A null team yields null.
 */
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Models.Team.CacheDto;
namespace CYVITIX.Service.Datastore.Postgres.Extensions
{
    public static class TeamExtensionForDto
    {
        public static TeamDto? ToTeamDto(this Team? team, TeamMember[]? teamMembers, TeamHuntGroup[]? teamHuntGroups, HuntGroupMember[] huntGroupMembers)
        {
            if(team == null) return null;
            TeamDto teamDto = new TeamDto();
            teamDto.Id = team.Id;
            teamDto.Name = team.Name;
            teamDto.Route = team.Route;
            teamDto.DeviceType = team.DeviceType;
            // This takes the Id of the first member flagged as owner, which is the TeamMember
            // record's Id, not its UserId. A null IsOwner counts as not owner.
            teamDto.OwnerId = teamMembers?.FirstOrDefault(m => m.IsOwner ?? false)?.Id;
            teamDto.Colour = team?.Colour;
            // Zero when teamMembers is null.
            teamDto.MemberCount = teamMembers?.Count() ?? 0;
            teamDto.TenantCode = team?.TenantCode ?? string.Empty;
            teamDto.CreatedBy = team?.CreatedBy ?? string.Empty;
            teamDto.CreatedDate = team?.CreatedDate;
            teamDto.ModifiedDate = team?.ModifiedDate;
            teamDto.ModifiedBy = team?.ModifiedBy ?? string.Empty;
            teamDto.EnableCallDiverting = team?.EnableCallDiverting ?? false;
            teamDto.EnableNoAnswerDivert = team?.EnableNoAnswerDivert ?? false;
            teamDto.EnableVoicemail = team?.EnableVoicemail ?? false;
            teamDto.VoicemailEmailList = team?.VoicemailEmailList ?? new();
            teamDto.CallDivertingNumber = team?.CallDivertingNumber;
            // The team's default number (PhoneType.Phone) among the PhoneNumbers its caller loaded.
            var phoneNumber = team.PhoneNumbers?.FirstOrDefault(p => p.PhoneType == PhoneType.Phone);
            if (phoneNumber != null)
                teamDto.Number = new PhoneNumberDto { Number = phoneNumber.PhoneNumber };

            // When the arrays are null or empty, Members and HuntGroups keep the DTO's default
            // instead of becoming empty arrays.
            if (teamMembers != null && teamMembers.Any())
            {
                teamDto.Members = teamMembers?.Select(m => m.ToMemberDto())?.ToArray();
            }
            if (teamHuntGroups != null && teamHuntGroups.Any())
            {
                // huntGroupMembers is not null-checked here, so it must be non-null whenever hunt
                // groups are present, because ToHuntGroupDto enumerates it.
                teamDto.HuntGroups = teamHuntGroups?.Select(hg => hg.ToHuntGroupDto(huntGroupMembers)).ToArray();
            }
            return teamDto;
        }
        public static MemberDto? ToMemberDto(this TeamMember member)
        {
            if (member == null) return null;
            return new MemberDto()
            {
                UserId = member?.UserId,
                Role = member.Role,
                OrderIndex = member.OrderIndex
            };
        }
        /// <summary>
        /// Hunt-group members have no OrderIndex, so that field stays unset, and Role is turned
        /// into its string form.
        /// </summary>
        public static MemberDto? ToMemberDto(this HuntGroupMember member)
        {
            if (member == null) return null;

            return new MemberDto()
            {
                UserId = member?.UserId,
                Role = member.Role.ToString()
            };

        }
        public static HuntGroupDto? ToHuntGroupDto(this TeamHuntGroup huntGroup, HuntGroupMember[] huntGroupMembers)
        {
            if(huntGroup == null) return null;
            var hg = new HuntGroupDto();
            hg.Id = huntGroup.Id;
            hg.TeamId = huntGroup.TeamId;
            hg.Name = huntGroup.Name;
            hg.Route = huntGroup.Route;
            hg.Colour = huntGroup.Colour;
            // For example, with members whose TeamHuntGroupId values are A, A and B, hunt group A
            // gets a Members array of length 2.
            var huntGroupMemberList = huntGroupMembers.Where(m => m.TeamHuntGroupId == huntGroup.Id);
            if (huntGroupMemberList != null && huntGroupMemberList.Any())
            {
                hg.Members = huntGroupMemberList?.Select(mem => mem.ToMemberDto()).ToArray();
            }
            return hg;
        }
    }
}
