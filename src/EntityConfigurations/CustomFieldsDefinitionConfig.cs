/*
 * Maps CustomFieldsDefinition for Entity Framework Core, with a required Type string,
 * CustomFieldType through the enum conversion and PickListValues held in one converted column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class CustomFieldsDefinitionConfig : IEntityTypeConfiguration<CustomFieldsDefinition>
{
    public void Configure(EntityTypeBuilder<CustomFieldsDefinition> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        // IsRequired makes the column non-nullable, so saving a null Type fails at the database,
        // and the 255 limit caps its length.
        builder.Property(t => t.Type)
            .IsRequired()
            .HasMaxLength(255);

        builder.Property(t => t.CustomFieldType)
            .HasEnumConversion(StringLength.Smart);

        builder.Property(t => t.PickListValues)
            .HasJsonbClassConversion();
    }
}
