/*
 * Maps AuditLog rows, requiring a UserId of at most 100 characters and converting EventType
 * through the enum extension. Metadata, a string-to-string dictionary, is written as jsonb text.
 * DeserializeMetadata turns the stored text back into a dictionary.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using System.Text.Json;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class AuditLogConfig : IEntityTypeConfiguration<DomainModels.AuditLog>
{
    public void Configure(EntityTypeBuilder<DomainModels.AuditLog> builder)
    {
        builder.HasKey(t => t.Id);
        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        
        // Configure string property with max length
        builder.Property(t => t.UserId)
            .IsRequired()
            .HasMaxLength(100);
        
        // Configure enum properties
        builder.Property(t => t.EventType)
            .HasEnumConversion(100);
            

        
        // Configure JSONB column
        var jsonSerializerOptions = new JsonSerializerOptions();
        builder.Property(t => t.Metadata)
            .HasColumnType("jsonb")
            .HasConversion(
                v => System.Text.Json.JsonSerializer.Serialize(v, (JsonSerializerOptions?)null),
                v => DeserializeMetadata(v))
            .Metadata.SetValueComparer(
                new Microsoft.EntityFrameworkCore.ChangeTracking.ValueComparer<Dictionary<string, string>>(
                    (d1, d2) => System.Text.Json.JsonSerializer.Serialize(d1, jsonSerializerOptions) == System.Text.Json.JsonSerializer.Serialize(d2, jsonSerializerOptions),
                    d => System.Text.Json.JsonSerializer.Serialize(d, jsonSerializerOptions).GetHashCode(),
                    d => System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.Text.Json.JsonSerializer.Serialize(d, jsonSerializerOptions), jsonSerializerOptions)!));
    }
    
    /// <summary>
    /// Null or empty text yields an empty dictionary, and so does the text null, because
    /// Deserialize returns null for it. {"a":"b"} yields one entry.
    /// </summary>
    private static Dictionary<string, string> DeserializeMetadata(string json)
    {
        if (string.IsNullOrEmpty(json))
            return new Dictionary<string, string>();
        return System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(json) ?? new Dictionary<string, string>();
    }


}
