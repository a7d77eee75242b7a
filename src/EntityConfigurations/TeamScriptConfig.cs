/*
 * Maps TeamScript with a key on Id and a non-unique index on Id and TenantCode. It ties each
 * script to one Team through TeamId and sets length limits on its text columns.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class TeamScriptConfig : IEntityTypeConfiguration<TeamScript>
{
    public void Configure(EntityTypeBuilder<TeamScript> builder)
    {
        builder.HasKey(i => i.Id);

        builder.HasIndex(i => new {i.Id, i.TenantCode})
            .IsUnique(false);

        builder.HasOne<Team>(i => i.Team)
            .WithMany(i => i.Scripts)
            .HasForeignKey(i => i.TeamId);

        // These limits become part of the database schema through migrations, so changing any of
        // them needs a new migration.
        builder.Property(i => i.TeamId)
            .HasMaxLength(50);
        builder.Property(i => i.Name)
            .HasMaxLength(255);
        builder.Property(i => i.Description)
            .HasMaxLength(1000);
        builder.Property(i => i.ScriptBody)
            .HasMaxLength(int.MaxValue);
    }
}
