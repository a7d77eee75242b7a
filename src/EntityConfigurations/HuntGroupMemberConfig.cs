/*
 * Maps HuntGroupMember so that each member points to a TeamHuntGroup through TeamHuntGroupId.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class HuntGroupMemberConfig : IEntityTypeConfiguration<HuntGroupMember>
{
    public void Configure(EntityTypeBuilder<HuntGroupMember> builder)
    {
        builder.HasKey(i => i.Id);

        builder.HasIndex(i => new { i.Id, i.TenantCode }).IsUnique(false);

        // HasPrincipalKey ties the foreign key to TeamHuntGroup.Id. If Id is not that entity's
        // primary key, EF Core treats it as an alternate key.
        builder.HasOne(p => p.TeamHuntGroup)
            .WithMany(p => p.HuntGroupMembers)
            .HasForeignKey(x => x.TeamHuntGroupId)
            .HasPrincipalKey(p => p.Id);
    }
}
