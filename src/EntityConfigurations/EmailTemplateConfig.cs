/*
 * Maps EmailTemplate with an Id primary key and a non-unique index on Id and TenantCode.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class EmailTemplateConfig : IEntityTypeConfiguration<EmailTemplate>
{
    public void Configure(EntityTypeBuilder<EmailTemplate> builder)
    {
        builder.HasKey(i => i.Id);

        // Not unique, so it adds no constraint beyond the key.
        builder.HasIndex(i => new { i.Id, i.TenantCode }).IsUnique(false);
    }
}
