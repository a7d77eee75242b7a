/*
 * Maps TeamMember with a key on Id and a non-unique index on Id plus TenantCode.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TeamMemberConfig : IEntityTypeConfiguration<TeamMember>
{
    public void Configure(EntityTypeBuilder<TeamMember> builder)
    {
        builder.HasKey(i => i.Id);
        builder.HasIndex(i => new {i.Id, i.TenantCode}).IsUnique(false);
		
		// Each member row belongs to one Team through TeamId and shows up in that team's Members
		// collection.
		builder.HasOne<Team>(p => p.Team)
		  .WithMany(p => p.Members)
		  .HasForeignKey(p => p.TeamId);
    }
}
