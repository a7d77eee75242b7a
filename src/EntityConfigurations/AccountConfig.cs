/*
 * Maps the Account entity for the Postgres context. Id is the key. Address details and custom
 * fields are stored through the JSON column conversion extension. The six case and opportunity
 * statistics are optional, so a row can be saved with any of them unset.
 */
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Models.Contacts;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;


namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations
{
    public class AccountConfig : IEntityTypeConfiguration<Account>
    {
        public void Configure(EntityTypeBuilder<Account> builder)
        {
            builder.HasKey(i => i.Id);

            // Id alone is already the key, so this pair index adds no uniqueness. IsUnique(false)
            // keeps it a plain lookup index over Id and TenantCode.
            builder.HasIndex(i => new { i.Id, i.TenantCode }).IsUnique(false);

            builder.Property(t => t.AddressInformation).HasJsonbClassConversion<AddressInformation>();

            builder.Property(i => i.CustomField).HasJsonbClassConversion<Dictionary<string, string>>();

            // Configure optional inline statistics properties
            builder.Property(i => i.OpenCaseCount).IsRequired(false);
            builder.Property(i => i.CloseCaseCount).IsRequired(false);
            builder.Property(i => i.OpenOpportunityCount).IsRequired(false);
            builder.Property(i => i.CloseOpportunityCount).IsRequired(false);
            builder.Property(i => i.OpenOpportunityAmount).IsRequired(false);
            builder.Property(i => i.CloseOpportunityAmount).IsRequired(false);
        }
    }
}
