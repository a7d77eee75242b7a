/*
 * Maps the ClientConfiguration entity: its key, a tenant index, and its secret, grant type, URI,
 * scope, claim and CORS arrays plus the nested ClientProperties object. Each of these goes through
 * HasJsonbClassConversion, so each one is held in a single column of the Client configuration row
 * and not in a child table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using CYVITIX.Service.Datastore.Postgres.Models.Management;

namespace CYVITIX.Service.Datastore.Postgres.EntityConfigurations;

public class ClientConfigurationEntityConfig : IEntityTypeConfiguration<ClientConfiguration>
{
    public void Configure(EntityTypeBuilder<ClientConfiguration> builder)
    {
        builder.HasKey(t => t.Id);

        builder.HasIndex(t => new { t.Id, t.TenantCode }).IsUnique(false);

        builder.Property(t => t.ClientSecrets).HasJsonbClassConversion<ClientConfiguration.ClientSecret[]>();
        // Each string array maps to one column of its own. Adding or removing a single URI, scope
        // or origin therefore writes that whole column value again on save.
        builder.Property(t => t.AllowedGrantTypes).HasJsonbClassConversion<string[]>();
        builder.Property(t => t.RedirectUris).HasJsonbClassConversion<string[]>();
        builder.Property(t => t.PostLogoutRedirectUris).HasJsonbClassConversion<string[]>();
        builder.Property(t => t.AllowedScopes).HasJsonbClassConversion<string[]>();
        builder.Property(t => t.IdentityProviderRestrictions).HasJsonbClassConversion<string[]>();
        builder.Property(t => t.Claims).HasJsonbClassConversion<string[]>();
        builder.Property(t => t.AllowedCorsOrigins).HasJsonbClassConversion<string[]>();

        builder.Property(t => t.Properties).HasJsonbClassConversion<ClientConfiguration.ClientProperties>();
    }
}
