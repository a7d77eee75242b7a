/*
 * Maps Question rows. Id is the key; the call record, user and question text must be present. Each
 * question belongs to one call record and one user, and each of those lists its questions back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class QuestionConfig : IEntityTypeConfiguration<Question>
{
    public void Configure(EntityTypeBuilder<Question> builder)
    {
        builder.HasKey(q => q.Id);

        builder.HasIndex(q => new { q.Id, q.TenantCode })
            .IsUnique(false);

        builder.Property(q => q.CallRecordId)
            .IsRequired();

        builder.Property(q => q.UserId)
            .IsRequired();

        builder.Property(q => q.QuestionContent)
            .IsRequired();

        builder.Property(q => q.Answer);

        // False is both the database default and the CLR default, so EF omits a false value on
        // insert and lets the column default supply it.
        builder.Property(q => q.IsAnswered)
            .HasDefaultValue(false);

        builder.Property(q => q.IsCancelled)
            .HasDefaultValue(false);

        builder.Property(q => q.AnswerTime);

        builder.HasOne(q => q.CallRecord)
            .WithMany(cr => cr.Questions)
            .HasForeignKey(q => q.CallRecordId);

        builder.HasOne(q => q.User)
            .WithMany(u => u.Questions)
            .HasForeignKey(q => q.UserId);
    }
}
