/*
 * Maps daily user insights, storing the inbound and outbound call insights and the user statuses
 * as jsonb through System.Text.Json conversions. Shared serializer options and fallback instances
 * serve all three properties. Each property also gets a value comparer, which EF Core's change
 * tracking uses on the converted objects.
 */
using System.Collections.Generic;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels.AnalyticalModels;
using CYVITIX.Service.Datastore.Postgres.Models.Insights;
using CYVITIX.Service.Datastore.Postgres.Models.User;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations.Analytical;

public class DailyUserInsightConfig : IEntityTypeConfiguration<DailyUserInsight>
{
    private static readonly JsonSerializerOptions SerializerOptions = new() { WriteIndented = false };
    /// <summary>
    /// Returned when a stored value deserializes to null, for example jsonb text null; the same
    /// instance is handed to every such row.
    /// </summary>
    private static readonly CallInsights FallbackCallInsights = new();
    private static readonly List<UserStatus> FallbackUserStatus = new();

    public void Configure(EntityTypeBuilder<DailyUserInsight> builder)
    {
        builder.HasKey(i => new { i.Id, i.TenantCode });

        // The index is unique on user and date without the tenant, so a UserId cannot appear twice
        // on one date even across tenants.
        builder.HasIndex(i => new { i.UserId, i.Date }).IsUnique();
        
        // EF Core calls this comparer to detect changes; it uses the type's == operator and
        // GetHashCode.
        var callInsightComparer = new ValueComparer<CallInsights>((i, j) => i == j, i => i.GetHashCode());
        builder.Property(i => i.InboundCallInsight)
            .IsRequired()
            .HasColumnType("jsonb")
            .HasDefaultValue(FallbackCallInsights)
            .HasConversion(
                i => JsonSerializer.Serialize(i, SerializerOptions),
                i => JsonSerializer.Deserialize<CallInsights>(i, SerializerOptions) ?? FallbackCallInsights)
            .Metadata.SetValueComparer(callInsightComparer);

        // Same mapping as the inbound property, sharing its fallback and comparer.
        builder.Property(i => i.OutboundCallInsight)
            .IsRequired()
            .HasColumnType("jsonb")
            .HasDefaultValue(FallbackCallInsights)
            .HasConversion(
                i => JsonSerializer.Serialize(i, SerializerOptions),
                i => JsonSerializer.Deserialize<CallInsights>(i, SerializerOptions) ?? FallbackCallInsights)
            .Metadata.SetValueComparer(callInsightComparer);
  
        var userStatusComparer = new ValueComparer<List<UserStatus>>((i, j) => i == j, i => i.GetHashCode());
        builder.Property(i => i.UserStatuses)
            .IsRequired()
            .HasColumnType("jsonb")
            .HasDefaultValue(FallbackUserStatus)
            .HasConversion(
                i => JsonSerializer.Serialize(i, SerializerOptions),
                i => JsonSerializer.Deserialize<List<UserStatus>>(i, SerializerOptions) ?? FallbackUserStatus)
            .Metadata.SetValueComparer(userStatusComparer);
    }
}
