/*
 * Tests the custom-field validator against a fixed set of definitions that cover each field type
 * and the read-only, nullable and hidden flags. Validate is called with a lead Contact instance
 * and also with only the Account type argument. The same data is expected to pass or fail either
 * way.
 */
using CYVITIX.Service.Base.Constants;
using CYVITIX.Service.Base.Services.CustomFields;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace Datastore.Tests;

public class CustomFieldValidatorTests
{
    /// <summary>
    /// Score allows three integer digits and one decimal place; Code allows four characters.
    /// </summary>
    private static readonly CustomFieldsDefinition[] Definitions =
    [
        new() { RemoteId = "Vip__c", CustomFieldType = CustomFieldType.Boolean },
        new() { RemoteId = "Score__c", CustomFieldType = CustomFieldType.Number, FieldLength = 3, FieldDecimalLength = 1 },
        new() { RemoteId = "Due__c", CustomFieldType = CustomFieldType.DateTime },
        new() { RemoteId = "Stage__c", CustomFieldType = CustomFieldType.PickList, PickListValues = new() { ["default"] = ["Open", "Won"] } },
        new() { RemoteId = "Code__c", CustomFieldType = CustomFieldType.Text, FieldLength = 4 },
        new() { RemoteId = "Owner__c", CustomFieldType = CustomFieldType.Text, IsReadOnly = true },
        new() { RemoteId = "Memo__c", CustomFieldType = CustomFieldType.Number, IsNullable = true },
        new() { RemoteId = "Secret__c", CustomFieldType = CustomFieldType.Number, IsHidden = true },
    ];

    [Fact]
    public void Validate_AcceptsValuesMatchingTheirDefinitions()
    {
        var data = new Dictionary<string, string>
        {
            ["Vip__c"] = "true", ["Score__c"] = "123.500", ["Due__c"] = "2024-01-31T10:00:00Z",
            ["Stage__c"] = "Won", ["Code__c"] = "ABCD", ["Memo__c"] = "", ["Secret__c"] = "not a number",
        };

        Assert.Equal((true, null), Definitions.Validate(new Contact { ContactType = ContactType.Lead }, data));
        Assert.Equal((true, null), Definitions.Validate<Account>(data));
    }

    [Theory]
    [InlineData("Vip__c", "yes", "value is invalid")]
    [InlineData("Score__c", "1234", "maximum length: 3")]
    [InlineData("Score__c", "12.34", "maximum decimal places: 1")]
    [InlineData("Score__c", "abc", "value is invalid")]
    [InlineData("Due__c", "not a date", "value is invalid")]
    [InlineData("Stage__c", "Lost", "value is invalid")]
    [InlineData("Code__c", "ABCDE", "length should be less than 4")]
    [InlineData("Owner__c", "me", "value is read-only")]
    [InlineData("Missing__c", "x", "does not have a Missing__c custom field defined")]
    public void Validate_RejectsABadValueOfEachType(string key, string value, string message)
    {
        // Every case also carries a valid Vip value, so the failure comes only from the key under
        // test. The Vip case overrides it with its own bad value.
        var data = new Dictionary<string, string> { ["Vip__c"] = "false", [key] = value };

        var (valid, error) = Definitions.Validate(new Contact { ContactType = ContactType.Lead }, data);

        Assert.False(valid);
        Assert.Equal(ErrorCodes.InvalidInput, error!.ErrorCode);
        Assert.Contains(message, error.Details);
        // For these keys, the message starts with the entity type's full name followed by the
        // contact type, Lead.
        if (key is "Vip__c" or "Owner__c" or "Missing__c")
            Assert.StartsWith(typeof(Contact).FullName + ".Lead", error.Details);
        Assert.False(Definitions.Validate<Account>(data).Item1);
    }
}
