/*
 * Maps ActionDefinition with Id as the key and a non-unique index over Id plus TenantCode.
 * ActionType goes through the shared enum conversion extension, and the Tags string list goes
 * through the JSON column conversion.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class ActionDefinitionConfig : IEntityTypeConfiguration<ActionDefinition>
    {
        public void Configure(EntityTypeBuilder<ActionDefinition> builder)
        {
            builder.HasKey(t => t.Id);
            builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
            builder.Property(t => t.ActionType).HasEnumConversion(55);
            builder.Property(t => t.Tags).HasJsonbClassConversion<List<string>>();
        }
    }
}
