/*
 * Maps the Contact entity: its key, a tenant index, address, GDPR, social and custom-field data
 * through HasJsonbClassConversion, ContactType through HasEnumConversion, a unique RemoteId index,
 * and a link to its Account.
 */
using System.Collections.Generic;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models;
using CYVITIX.Service.Datastore.Postgres.Models.Contacts;
using CYVITIX.Service.Datastore.Postgres.Models.GDPR;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class ContactConfig : IEntityTypeConfiguration<Contact>
{
    public void Configure(EntityTypeBuilder<Contact> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);
        builder.Property(t => t.AddressInformation).HasJsonbClassConversion<AddressInformation>();
        builder.Property(t => t.ContactType).HasEnumConversion<Enums.ContactType>();
        builder.Property(t => t.GdprSettings).HasJsonbClassConversion<GdprSettings>();
        builder.Property(t => t.SocialInfo).HasJsonbClassConversion<List<SocialInfo>>();
        builder.Property(t => t.CustomField).HasJsonbClassConversion<Dictionary<string, string>>();
        // Unlike the tenant index, this index is unique across all rows, so two contacts cannot
        // share a RemoteId even in different tenants. PostgreSQL still allows several rows whose
        // RemoteId is NULL.
        builder.HasIndex(t => t.RemoteId).IsUnique(true);
        builder.HasOne(t => t.Account).WithMany(c => c.Contacts)
            .HasForeignKey(t => t.AccountId);

    }
}
