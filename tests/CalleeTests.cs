/*
 * Resolves a call's callee against PostgreSQL. A call record or tenant phone number names its
 * owner by a type and an id. Extension methods load the matching entity through the context or the
 * repositories, and CalleeDetails flattens that entity into id, remote id, type, name and account.
 * Each database test saves its entities in one scope and queries in a second scope with its own
 * context, so the lookups cannot use instances tracked by the save. The last test needs no
 * database and covers the phone numbers of users and teams and the rules for assigning a number.
 */
using CYVITIX.Service.Datastore.Postgres;
using CYVITIX.Service.Datastore.Postgres.Constants;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using CYVITIX.Service.Datastore.Postgres.Extensions.CallInterface;
using CYVITIX.Service.Datastore.Postgres.Models.Call;
using CYVITIX.Service.Datastore.Postgres.Models.User;
using CYVITIX.Service.Datastore.Postgres.Repositories;

namespace Datastore.Tests;

public class CalleeTests : IClassFixture<DatabaseFixture>
{
    private readonly TestHost _host;

    public CalleeTests(DatabaseFixture database) => _host = database.Host;

    /// <summary>
    /// Static, so every test in a class run writes under this one code: "t" followed by eight hex
    /// digits.
    /// </summary>
    private static readonly string Tenant = "t" + Guid.NewGuid().ToString("N")[..8];

    [Fact]
    public async Task CallRecordAndPhoneNumber_FindTheirCalleeEntity()
    {
        // Ids exist from construction. The lead links to account.Id and the number to team.Id
        // before anything is saved.
        var account = new Account { TenantCode = Tenant, Name = "Acme", RemoteId = "001A" };
        var lead = new Contact { TenantCode = Tenant, FirstName = "Ann", LastName = "Lee", ContactType = ContactType.Lead, AccountId = account.Id, AccountName = "Acme", RemoteId = "00QL" };
        var user = new User { TenantCode = Tenant, FirstName = "Bo", LastName = "Ray", AuthInfo = new AuthInfo { ProviderUserId = "005U" } };
        var team = new Team { TenantCode = Tenant, Name = "Sales" };
        var teamNumber = new TenantPhoneNumber { TenantCode = Tenant, PhoneNumber = "+442070000001", UsedByType = PhoneNumberUsageType.Team, UsedById = team.Id };
        await using (var scope = _host.Scope())
        {
            var context = _host.Get<CyvitixDbContext>(scope);
            context.AddRange(account, lead, user, team, teamNumber);
            await context.SaveChangesAsync();
        }

        await using (var scope = _host.Scope())
        {
            var context = _host.Get<CyvitixDbContext>(scope);
            // A lead callee resolves to its Contact. The details join first and last name and take
            // the contact's AccountId as the account.
            var leadCallee = await new CallRecord { CalleeType = CalleeType.Lead, CalleeId = lead.Id }.GetCaleeEntityAsync(context);
            var details = CalleeDetails.GetCalleeDetailsFromCalee(leadCallee);
            Assert.Equal((lead.Id, "00QL", CalleeType.Lead, "Ann Lee", account.Id), (details.CalleeId, details.RemoteId, details.CalleeType, details.Name, details.ContactAccountId));
            Assert.IsType<Account>(await new CallRecord { CalleeType = CalleeType.Account, CalleeId = account.Id }.GetCaleeEntityAsync(context));
            // The Agent callee type yields null even though a user with that id exists.
            Assert.Null(await new CallRecord { CalleeType = CalleeType.Agent, CalleeId = user.Id }.GetCaleeEntityAsync(context));

            // A number used by a User resolves to that user, whose remote id is taken from
            // AuthInfo.ProviderUserId.
            var userCallee = CalleeDetails.GetCalleeDetailsFromCalee(await new TenantPhoneNumber { UsedByType = PhoneNumberUsageType.User, UsedById = user.Id }.GetCaleeEntityAsync(context));
            Assert.Equal(("005U", CalleeType.User, "Bo Ray"), (userCallee.RemoteId, userCallee.CalleeType, userCallee.Name));
            // Loads the number by its phone string with Callee already filled in; for this team
            // number it is the Team.
            var numberWithCallee = await _host.Get<IEntityRepository<TenantPhoneNumber>>(scope).GetTenantPhoneNumberWithCalee(teamNumber.PhoneNumber);
            var teamCallee = CalleeDetails.GetCalleeDetailsFromCalee(numberWithCallee.Callee);
            Assert.Equal((CalleeType.Team, "Sales"), (teamCallee.CalleeType, teamCallee.Name));
            // The Ivr usage type resolves to nothing, whatever the id.
            Assert.Null(await new TenantPhoneNumber { UsedByType = PhoneNumberUsageType.Ivr, UsedById = user.Id }.GetCaleeEntityAsync(context));
        }

        // Team counts as an agent-to-agent callee type; a null type does not.
        Assert.True(CalleeDetails.IsAgentToAgentCalleeType(CalleeType.Team));
        Assert.False(CalleeDetails.IsAgentToAgentCalleeType(null));
        // For a lead callee, GetContactId returns the callee id. GetAccountId returns null rather
        // than following the lead to its account.
        Assert.Equal((lead.Id, null), (new CallRecord { CalleeType = CalleeType.Lead, CalleeId = lead.Id }.GetContactId(), new CallRecord { CalleeType = CalleeType.Lead, CalleeId = lead.Id }.GetAccountId()));
    }

    [Fact]
    public async Task CallRecord_CalleeDetailsContactAndAccount_FromTheRepositories()
    {
        var account = new Account { TenantCode = Tenant, Name = "Globex", RemoteId = "001G" };
        var contact = new Contact { TenantCode = Tenant, FirstName = "Cy", LastName = "Dee", ContactType = ContactType.Contact, AccountId = account.Id, RemoteId = "003C" };
        // The soft-deleted contact and the one under another tenant code must not be found by the
        // tenant-scoped lookups below.
        var deleted = new Contact { TenantCode = Tenant, FirstName = "Gone", IsDeleted = true };
        var elsewhere = new Contact { TenantCode = Tenant + "x", FirstName = "Other" };
        var team = new Team { TenantCode = Tenant, Name = "Support" };
        await using (var scope = _host.Scope())
        {
            var context = _host.Get<CyvitixDbContext>(scope);
            context.AddRange(account, contact, deleted, elsewhere, team);
            // Both numbers belong to the team through UsedById alone. The default lookup is
            // expected to pick the Phone-type number over the Mobile one.
            context.AddRange(
                new TenantPhoneNumber { TenantCode = Tenant, PhoneNumber = "+501", PhoneType = PhoneType.Mobile, UsedById = team.Id },
                new TenantPhoneNumber { TenantCode = Tenant, PhoneNumber = "+502", PhoneType = PhoneType.Phone, UsedById = team.Id });
            await context.SaveChangesAsync();
        }

        await using (var scope = _host.Scope())
        {
            var contacts = _host.Get<IEntityRepository<Contact>>(scope);
            var accounts = _host.Get<IEntityRepository<Account>>(scope);
            // Builds an unsaved call record in this tenant; only callee type and id vary.
            CallRecord Call(CalleeType type, string id) => new() { TenantCode = Tenant, CalleeType = type, CalleeId = id };

            var details = await Call(CalleeType.Contact, contact.Id).GetCalleeDetails(_host.Get<IEntityRepository<CallRecord>>(scope));
            Assert.Equal((CalleeType.Contact, "Cy Dee", "003C"), (details.CalleeType, details.Name, details.RemoteId));
            var teamDetails = await Call(CalleeType.Team, team.Id).GetCalleeDetails(_host.Get<IEntityRepository<CallRecord>>(scope));
            Assert.Equal((CalleeType.Team, "Support"), (teamDetails.CalleeType, teamDetails.Name));

            // GetContact loads by CalleeId for a Lead callee as well as a Contact one.
            Assert.Equal(contact.Id, (await Call(CalleeType.Lead, contact.Id).GetContact(contacts)).Id);
            // Soft-deleted rows, rows of another tenant and a callee of Account type all yield
            // null.
            Assert.Null(await Call(CalleeType.Contact, deleted.Id).GetContact(contacts));
            Assert.Null(await Call(CalleeType.Contact, elsewhere.Id).GetContact(contacts));
            Assert.Null(await Call(CalleeType.Account, account.Id).GetContact(contacts));

            // For a Contact callee, the account is reached through the contact's AccountId. An
            // Account callee is loaded directly, and any other type gives null.
            Assert.Equal("001G", (await Call(CalleeType.Contact, contact.Id).GetAccount(accounts, contacts)).RemoteId);
            Assert.Equal("Globex", (await Call(CalleeType.Account, account.Id).GetAccount(accounts, contacts)).Name);
            Assert.Null(await Call(CalleeType.User, contact.Id).GetAccount(accounts, contacts));

            var phones = _host.Get<IEntityRepository<TenantPhoneNumber>>(scope);
            Assert.Equal(2, (await TenantPhoneNumberExtensions.GetAllPhoneNumbersByUsedBy(team.Id, phones)).Count);
            Assert.Equal("+502", (await TenantPhoneNumberExtensions.GetDefaultPhoneNumber(team.Id, phones)).PhoneNumber);
            // An owner id with no numbers gives null rather than throwing.
            Assert.Null(await TenantPhoneNumberExtensions.GetDefaultPhoneNumber("nobody", phones));
        }
    }

    [Fact]
    public async Task PhoneNumber_SavedWithoutIsUsed_ValidatesAsFree()
    {
        // IsUsed is left unset, so the row is saved with whatever default applies.
        var number = new TenantPhoneNumber { TenantCode = Tenant, PhoneNumber = "+442070000009", AllocationType = "Twilio" };
        await using var scope = _host.Scope();
        var repository = _host.Get<IEntityRepository<TenantPhoneNumber>>(scope);
        await repository.AddAsync(Tenant, number);

        var saved = await repository.GetAsync(Tenant, p => p.PhoneNumber == number.PhoneNumber);
        // The unset flag reads back as false, so a new User may take the number and the usage
        // record shows it free.
        var (valid, usage) = saved.ValidatePhoneNumber(new User(), number.PhoneNumber, PhoneNumberUsageType.User);
        Assert.True(valid);
        Assert.False(usage.IsUsed);
    }

    [Fact]
    public void PhoneNumbers_OfUserAndTeam_AndTheirValidation()
    {
        var user = new User
        {
            PhoneNumbers =
            [
                new TenantPhoneNumber { PhoneNumber = "+1", PhoneType = PhoneType.Mobile },
                new TenantPhoneNumber { PhoneNumber = "+2", PhoneType = PhoneType.Phone },
            ]
        };
        // GetPhoneNumber returns the Phone-type entry and GetMobilrNumber the Mobile one. With no
        // external entry, GetExternalNumber returns null.
        Assert.Equal(("+2", "+1", null), (user.GetPhoneNumber().PhoneNumber, user.GetMobilrNumber().PhoneNumber, user.GetExternalNumber()));
        Assert.True(new Team { PhoneNumbers = user.PhoneNumbers }.HasPhoneNumber("+1"));
        Assert.False(new Team().HasPhoneNumber("+1"));

        var other = new User();
        var numbers = new[]
        {
            new TenantPhoneNumber { PhoneNumber = "+10", AllocationType = "Twilio", IsUsed = false },
            new TenantPhoneNumber { PhoneNumber = "+11", AllocationType = PhoneNumberAllocationType.RC.ToStorageString(), IsUsed = false },
            new TenantPhoneNumber { PhoneNumber = "+12", AllocationType = "Twilio", IsUsed = true, UsedByType = PhoneNumberUsageType.User, UsedById = user.Id },
        };

        // Number +12 is already used by this same user, so it validates and the usage record
        // echoes its current owner. UsedByType comes back as the enum name.
        var (valid, usage) = numbers.ValidatePhoneNumber(user, "+12", PhoneNumberUsageType.User);
        Assert.True(valid);
        Assert.Equal(("+12", "Twilio", true, user.Id, "User"), (usage.PhoneNumber, usage.AllocationType, usage.IsUsed, usage.UsedById, usage.UsedByType));
        // A free number with the plain allocation string is accepted for a team.
        Assert.True(numbers.ValidatePhoneNumber(new Team(), "+10", PhoneNumberUsageType.Team).IsValid);
        Assert.True(numbers.ValidatePhoneNumber(user, "+11", PhoneNumberUsageType.User).IsValid);
        // The RC-allocated free number is accepted for a user but refused for a team.
        Assert.Equal((false, null), numbers.ValidatePhoneNumber(new Team(), "+11", PhoneNumberUsageType.Team));
        // A number used by one user is refused for a different user and for a team, and an unknown
        // number is refused. Every refusal returns a null usage.
        Assert.Equal((false, null), numbers.ValidatePhoneNumber(other, "+12", PhoneNumberUsageType.User));
        Assert.Equal((false, null), numbers.ValidatePhoneNumber(new Team(), "+12", PhoneNumberUsageType.Team));
        Assert.Equal((false, null), numbers.ValidatePhoneNumber(user, "+99", PhoneNumberUsageType.User));
    }
}
