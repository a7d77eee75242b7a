/*
 * Maps NextStep for Entity Framework Core, tying each step to one call record and one user through
 * required foreign keys and storing Fields through the shared conversion helper.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class NextStepConfig : IEntityTypeConfiguration<NextStep>
    {
        public void Configure(EntityTypeBuilder<NextStep> builder)
        {
            builder.HasKey(n => n.Id);

            builder.HasIndex(n => new { n.Id, n.TenantCode })
                .IsUnique(false);

            builder.Property(n => n.CallRecordId)
                .IsRequired();

            builder.Property(n => n.UserId)
                .IsRequired();

            // A database default; when the value is false, EF Core leaves the column out of the
            // insert and the database supplies the same false.
            builder.Property(q => q.IsCompleted)
                .HasDefaultValue(false);

            builder.Property(i => i.Fields)
                .HasJsonbClassConversion();

            builder
                .HasOne(q => q.CallRecord)
                .WithMany(cr => cr.NextSteps)
                .HasForeignKey(q => q.CallRecordId);

            builder
                .HasOne(q => q.User)
                .WithMany(u => u.NextSteps)
                .HasForeignKey(q => q.UserId);


        }
    }
}
