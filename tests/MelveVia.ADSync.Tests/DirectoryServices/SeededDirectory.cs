/*
 * Seeds the directory file in the constructor and removes it in Dispose, bracketing every test
 * class in the collection. Domain builds a DomainDetails with one host. By default it binds as the
 * seeded svc account with its seeded password. Tests pass another host name or password to make
 * binding fail.
 */
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Repositories.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace MelveVia.ADSync.Tests.DirectoryServices;

/// <summary>
/// A small stand-in directory in a temporary file (ADSYNC_DIRECTORY_FILE) and the real directory
/// registrations over it. The tests using it share the process-wide variable, so they run in one
/// collection.
/// </summary>
public sealed class SeededDirectory : IDisposable
{
    /// <summary>
    /// Entries are keyed by DN, and each attribute holds an array of values. The svc entry's
    /// unicodePwd matches the default password that Domain uses.
    /// </summary>
    private const string Seed = """
        {
          "root": "DC=example,DC=test", "usn": 100, "nextRid": 1200,
          "entries": {
            "DC=example,DC=test": { "objectClass": ["top", "domain", "domainDNS"], "distinguishedName": ["DC=example,DC=test"] },
            "OU=Staff,DC=example,DC=test": { "objectClass": ["top", "organizationalUnit"], "distinguishedName": ["OU=Staff,DC=example,DC=test"] },
            "CN=Service,OU=Staff,DC=example,DC=test": { "objectClass": ["top", "person", "organizationalPerson", "user"], "distinguishedName": ["CN=Service,OU=Staff,DC=example,DC=test"], "sAMAccountName": ["svc"], "unicodePwd": ["Secret-1"] },
            "CN=Jane Doe,OU=Staff,DC=example,DC=test": { "objectClass": ["top", "person", "organizationalPerson", "user"], "distinguishedName": ["CN=Jane Doe,OU=Staff,DC=example,DC=test"], "sAMAccountName": ["jdoe"] },
            "CN=Chris A,OU=Staff,DC=example,DC=test": { "objectClass": ["top", "person", "organizationalPerson", "user"], "distinguishedName": ["CN=Chris A,OU=Staff,DC=example,DC=test"], "sAMAccountName": ["ChristopherAlexander"] },
            "CN=Chris B,OU=Staff,DC=example,DC=test": { "objectClass": ["top", "person", "organizationalPerson", "user"], "distinguishedName": ["CN=Chris B,OU=Staff,DC=example,DC=test"], "sAMAccountName": ["Christo.A.Montgomery"] }
          }
        }
        """;

    /// <summary>
    /// The N format gives 32 hex digits without dashes, so each fixture instance writes to its own
    /// file.
    /// </summary>
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"directory-{Guid.NewGuid():N}.json");

    public SeededDirectory()
    {
        // The file is written and the variable is set before the provider is built. This way the
        // seed exists before any registration can read it.
        File.WriteAllText(_file, Seed);
        Environment.SetEnvironmentVariable("ADSYNC_DIRECTORY_FILE", _file);
        Services = new ServiceCollection()
            .AddSingleton(new Serilog.LoggerConfiguration().CreateLogger() as Serilog.ILogger)
            .AddDirectoryServicesRepositories()
            .AddDirectoryServices()
            .BuildServiceProvider();
    }

    public IServiceProvider Services { get; }

    /// <summary>
    /// Each call returns a new DomainDetails, so a test may change fields such as User without
    /// affecting other tests.
    /// </summary>
    public static DomainDetails Domain(string hostName = "localhost", string password = "Secret-1")
    {
        var domain = new DomainDetails
        {
            Domain = "example.test", User = "svc", Password = password, Base = "DC=example,DC=test",
            UserClass = "user", UseLdap = true, AuthenticationMode = DomainAuthenticationMode.Manual,
        };
        // Each host points back to its domain, so the two objects reference each other.
        domain.Hosts = new[] { new HostDetails { Domain = domain, HostName = hostName } };
        return domain;
    }

    public void Dispose()
    {
        // Clearing the variable and deleting the file undo the constructor, so the seed does not
        // outlive the collection.
        Environment.SetEnvironmentVariable("ADSYNC_DIRECTORY_FILE", null);
        File.Delete(_file);
    }
}

/// <summary>
/// xUnit creates one SeededDirectory for every class marked with this collection and runs those
/// classes one after another. This keeps the process-wide variable stable while they run.
/// </summary>
[CollectionDefinition(nameof(SeededDirectory))]
public class SeededDirectoryCollection : ICollectionFixture<SeededDirectory>
{
}
