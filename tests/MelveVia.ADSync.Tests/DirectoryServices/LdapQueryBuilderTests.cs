/*
 * Checks the LDAP filter builder in two ways: a negated group of alternatives nested inside an
 * AND, and the escaping of special characters in equality values.
 */
using MelveVia.Framework.DirectoryServices.Builders;

namespace MelveVia.ADSync.Tests.DirectoryServices;

public class LdapQueryBuilderTests
{
    /// <summary>
    /// Each test gets a new builder, because xUnit creates a fresh instance per test.
    /// </summary>
    private readonly LdapQueryBuilder _query = new();

    [Fact]
    public void NotOfAGroupedOr_GivesAValidFilter()
    {
        _query.And();
        _query.Equal("objectClass", "group");
        // Disposing the Group and Not scopes closes their parentheses in the reverse order of
        // opening.
        using (_query.Not())
        using (_query.Group())
        {
            _query.Or();
            _query.Equal("cn", "Sales");
            _query.Equal("cn", "Support");
        }

        Assert.Equal("(&(objectClass=group)(!(|(cn=Sales)(cn=Support))))", _query.ToString());
    }

    /// <summary>
    /// An asterisk, parentheses and a backslash are escaped as \2a, \28, \29 and \5c. A value that
    /// is only * stays a presence test.
    /// </summary>
    [Theory]
    [InlineData(@"a*(b)\", @"((cn=a\2a\28b\29\5c))")]
    [InlineData("*", "((cn=*))")]
    public void Equal_EscapesTheValueButKeepsAPresenceTest(string value, string expected)
    {
        _query.Equal("cn", value);

        Assert.Equal(expected, _query.ToString());
    }
}
