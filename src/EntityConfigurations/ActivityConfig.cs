/*
 * Maps Activity with nothing beyond its key: Id is the primary key, and a non-unique index covers
 * Id together with TenantCode.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;


namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class ActivityConfig : IEntityTypeConfiguration<Activity>
    {
        public void Configure(EntityTypeBuilder<Activity> builder)
        {
            builder.HasKey(t => t.Id);
            builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        }
    }
}
