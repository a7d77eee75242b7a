/*
 * Maps TeamHuntGroup for EF Core. It sets a key on Id and a lookup index on Id and TenantCode. It
 * places each hunt group under one Team through TeamId, listed in that team's HuntGroups.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TeamHuntGroupConfig : IEntityTypeConfiguration<TeamHuntGroup>
{
    public void Configure(EntityTypeBuilder<TeamHuntGroup> builder)
    {
        builder.HasKey(i => i.Id);
		
		builder.HasIndex(i => new {i.Id, i.TenantCode})
			.IsUnique(false);
		
		builder.HasOne<Team>(x => x.Team)
			.WithMany(x => x.HuntGroups)
			.HasForeignKey(x => x.TeamId);
		
		// Each HuntGroupMember points back to its hunt group through TeamHuntGroupId.
		builder.HasMany<HuntGroupMember>(x => x.HuntGroupMembers)
			.WithOne(x => x.TeamHuntGroup)
			.HasForeignKey(x => x.TeamHuntGroupId);
    }
}
