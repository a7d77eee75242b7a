/*
 * EF Core mapping for the engagement entities. Three configuration classes each mark the
 * class-valued properties of one entity as jsonb columns through HasJsonbClassConversion, and they
 * take effect only when the context applies them while building its model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

/// <summary>
/// Maps the engagement results' object-valued properties to jsonb columns.
/// </summary>
public class CallEngagementConfig : IEntityTypeConfiguration<CallEngagement>
{
    public void Configure(EntityTypeBuilder<CallEngagement> builder)
    {
        // A new class-valued property on CallEngagement needs its own line here; otherwise EF
        // tries to map it as a related entity instead of a column.
        builder.Property(t => t.ScoringConfiguration).HasJsonbClassConversion();
        builder.Property(t => t.TopicsUp).HasJsonbClassConversion();
        builder.Property(t => t.TopicsDown).HasJsonbClassConversion();
        builder.Property(t => t.SpeakerTurns).HasJsonbClassConversion();
    }
}

public class CallEngagementWindowConfig : IEntityTypeConfiguration<CallEngagementWindow>
{
    public void Configure(EntityTypeBuilder<CallEngagementWindow> builder)
    {
        builder.Property(t => t.CustomerSubScores).HasJsonbClassConversion();
        builder.Property(t => t.AgentSubScores).HasJsonbClassConversion();
        builder.Property(t => t.Features).HasJsonbClassConversion();
    }
}

public class CallEngagementJobConfig : IEntityTypeConfiguration<CallEngagementJob>
{
    public void Configure(EntityTypeBuilder<CallEngagementJob> builder)
    {
        builder.Property(t => t.SemanticOutput).HasJsonbClassConversion();
    }
}
