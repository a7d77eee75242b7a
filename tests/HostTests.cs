/*
 * Builds a fresh service collection with AddAllCyvitixDataServices and checks that the test host's
 * scope resolves every service type registered there. Open generic registrations are closed over
 * sample entities first.
 */
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace Datastore.Tests;

public class HostTests
{
    [Fact]
    public async Task ExampleHost_ResolvesEveryServiceTheLibraryRegisters()
    {
        using var host = new TestHost();
        await using var scope = host.Scope();
        // Open generic repositories are closed over one entity of each base kind.
        var samples = new[] { typeof(Account), typeof(Party), typeof(CallEngagementJob) };
        foreach (var descriptor in new ServiceCollection().AddAllCyvitixDataServices())
        {
            var types = descriptor.ServiceType.IsGenericTypeDefinition
                ? samples.Select(s => { try { return descriptor.ServiceType.MakeGenericType(s); } catch (ArgumentException) { return null; } }).Where(t => t != null).ToList()
                : new List<Type> { descriptor.ServiceType };
            Assert.NotEmpty(types);
            foreach (var type in types)
                Assert.NotNull(scope.ServiceProvider.GetRequiredService(type));
        }
    }
}
