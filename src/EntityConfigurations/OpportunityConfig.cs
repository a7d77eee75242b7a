/*
 * Maps Opportunity for Entity Framework Core: an Id key, a tenant index, CustomField through the
 * shared conversion helper, and links to a campaign, a contact and an account.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class OpportunityConfig : IEntityTypeConfiguration<Opportunity>
    {
        public void Configure(EntityTypeBuilder<Opportunity> builder)
        {
            builder.HasKey(t => t.Id);

            builder.HasIndex(t => new { t.Id, t.TenantCode })
                .IsUnique(false);

            builder.Property(t => t.CustomField)
              .HasJsonbClassConversion();

            // No delete behavior is set on these three links, so EF Core conventions pick it from
            // each foreign key's nullability: required keys cascade, optional ones do not.
            builder.HasOne(t => t.Campaign)
                .WithMany(t => t.Opportunities)
                .HasForeignKey(t => t.CampaignId);

            builder.HasOne(t => t.Contact)
                .WithMany(t => t.Opportunities)
                .HasForeignKey(t => t.ContactId);

            builder.HasOne(t => t.Account)
                .WithMany(t => t.Opportunities)
                .HasForeignKey(t => t.AccountId);

        }
    }
}
