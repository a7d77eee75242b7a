using CYVITIX.Service.Datastore.Postgres;
using Example;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using StackExchange.Redis.Extensions.Core.Abstractions;

namespace Datastore.Tests;

/// <summary>
/// A host wired as the example's, on a fresh PostgreSQL database of its own (dropped on dispose).
/// The server comes from DATASTORE_TEST_POSTGRES, localhost by default.
/// </summary>
public sealed class TestHost : IDisposable
{
    public static readonly string ServerConnectionString = Environment.GetEnvironmentVariable("DATASTORE_TEST_POSTGRES")
        ?? "Host=localhost;Port=5432;Database=datastore;Username=datastore;Password=datastore";

    public IHost Host { get; }
    public string ConnectionString { get; }

    public TestHost(Action<IDictionary<string, string>> configure = null)
    {
        ConnectionString = new NpgsqlConnectionStringBuilder(ServerConnectionString)
        {
            Database = "datastore_test_" + Guid.NewGuid().ToString("N")[..12]
        }.ConnectionString;

        var settings = new Dictionary<string, string>
        {
            ["ConnectionStrings:Postgres"] = ConnectionString,
            ["ConnectionStrings:EnableMigration"] = "True",
            ["ConnectionStrings:Redis"] = Environment.GetEnvironmentVariable("DATASTORE_TEST_REDIS") ?? "localhost:6379",
        };
        configure?.Invoke(settings);

        var builder = Microsoft.Extensions.Hosting.Host.CreateApplicationBuilder();
        builder.Configuration.AddInMemoryCollection(settings);
        builder.AddDatastore();
        Host = builder.Build();
    }

    public AsyncServiceScope Scope() => Host.Services.CreateAsyncScope();

    public T Get<T>(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>Creates the schema straight from the model.</summary>
    public TestHost EnsureCreated()
    {
        using var scope = Host.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<CyvitixDbContext>().Database.EnsureCreated();
        return this;
    }

    /// <summary>Removes the Redis keys that carry any of the given tenant codes.</summary>
    public void RemoveRedisKeys(IEnumerable<string> tenants)
    {
        var redis = Host.Services.GetRequiredService<IRedisDatabase>();
        foreach (var tenant in tenants)
        {
            var keys = redis.SearchKeysAsync("*" + tenant + "*").GetAwaiter().GetResult().ToArray();
            if (keys.Length > 0) redis.RemoveAllAsync(keys).GetAwaiter().GetResult();
        }
    }

    /// <summary>Drops the database with FORCE, so a connection still open elsewhere cannot fail the drop.</summary>
    public void Dispose()
    {
        Host.Dispose();
        NpgsqlConnection.ClearAllPools();
        using var connection = new NpgsqlConnection(ServerConnectionString);
        connection.Open();
        var database = new NpgsqlConnectionStringBuilder(ConnectionString).Database;
        using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{database}\" WITH (FORCE)", connection);
        drop.ExecuteNonQuery();
    }
}

/// <summary>A class fixture: one host on a database created from the model, for one test class.</summary>
public sealed class DatabaseFixture : IDisposable
{
    public TestHost Host { get; } = new TestHost().EnsureCreated();
    public void Dispose() => Host.Dispose();
}
