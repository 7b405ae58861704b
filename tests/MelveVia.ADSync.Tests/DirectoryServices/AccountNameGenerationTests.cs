using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.AccountName;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Models;
using MelveVia.ADSync.DirectoryServices.Models.MappingContexts;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Tests.DirectoryServices;

[Collection(nameof(SeededDirectory))]
public class AccountNameGenerationTests(SeededDirectory directory)
{
    private const string NewUser = "CN=New User,OU=Staff,DC=example,DC=test";

    [Theory]
    // Initial and surname; jdoe holds JDoe (names compare ignoring case), so a suffix follows.
    [InlineData(AccountNameGenerationType.Short, "Jane Doe", NewUser, "JDoe1")]
    // The entry's own account name is no clash.
    [InlineData(AccountNameGenerationType.Short, "Jane Doe", "CN=Jane Doe,OU=Staff,DC=example,DC=test", "JDoe")]
    // Under 4 characters the whole name adds more, up to 8.
    [InlineData(AccountNameGenerationType.Short, "Jo Wu", NewUser, "JWuJoWu")]
    // The first 20 characters are taken, so the name is cut to 19 to hold the suffix.
    [InlineData(AccountNameGenerationType.Truncate, "Christopher Alexander Montgomery", NewUser, "ChristopherAlexande1")]
    // Middle segments shrink first, then the first; Christo.A.Montgomery is taken.
    [InlineData(AccountNameGenerationType.TruncateDelimited, "Christopher.Alexander.Montgomery", NewUser, "Christ.A.Montgomery1")]
    public void GeneratesAnAccountNameNoOtherEntryHolds(AccountNameGenerationType type, string username, string distinguishedName, string expected)
    {
        AccountNameMappingContext context = type switch
        {
            AccountNameGenerationType.Short => new AccountNameMappingContext<ShortAccountNameGeneration>(),
            AccountNameGenerationType.Truncate => new AccountNameMappingContext<TruncatedAccountNameGeneration>(),
            _ => new AccountNameMappingContext<TruncatedDelimitedAccountNameGeneration>(),
        };
        var domain = SeededDirectory.Domain();
        domain.AccountNameGeneration = new TruncatedDelimitedAccountNameGeneration();
        context.Filter = new Filter<UserField> { Domain = domain, SearchBase = domain.Base };
        context.DistinguishedName = distinguishedName;
        context.Username = username;

        using var scope = directory.Services.CreateScope();
        var result = scope.ServiceProvider.GetRequiredService<IMapper>().Map<AccountNameResult>(context);

        Assert.Equal(expected, result.Value);
    }
}
