/*
 * Tests the Manage connector's AutoMapper mapping and its password converter. The first test
 * resolves the mapper from a container built with an empty configuration, maps a bare
 * ManageOptions, and expects the primary domain to be carried over with no PasswordType set. The
 * second test encrypts a known password with a shared secret. It expects the converter, under
 * CLEARTEXT, to decrypt it and store a "{SHA}"-prefixed Base64 hash.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage;
using MelveVia.ADSync.Manage.Converters;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Manage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Serilog;

namespace MelveVia.ADSync.Tests.Manage;

public class ManageConverterTests
{
    [Fact]
    public void OptionsWithoutLdap_MapToMonitorOptionsWithNoPasswordType()
    {
        // The configuration is empty, so the mapped values can only come from the ManageOptions
        // passed to Map below.
        var mapper = new ServiceCollection()
            .AddSingleton(Serilog.Core.Logger.None as ILogger)
            .AddAdSyncManageConnector(new ConfigurationBuilder().Build(), setup => setup.RegisterOptionsServices = false)
            .BuildServiceProvider().GetRequiredService<IMapper>();

        var options = mapper.Map<MonitorOptions>(new ManageOptions { PrimaryDomain = "example.test" });

        Assert.Equal("example.test", options.Manage.PrimaryDomain);
        Assert.Null(options.PasswordType);
    }

    [Fact]
    public void ClearTextPasswordType_StoresTheShaHashOfTheDecryptedPassword()
    {
        // The same secret encrypts the test password and is handed to the converter, which must
        // decrypt with it, so both must match.
        const string sharedSecret = "0123456789abcdef0123456789abcdef";
        var options = Options.Create(new MonitorOptions { PasswordType = "CLEARTEXT", Manage = new ManageSettings { SharedSecret = sharedSecret } });
        // The converter receives ciphertext, not "abc", so the expected hash also proves that
        // decryption happened first.
        var action = new ManageAction { User = new ManageUser { Passwords = [new ManagePassword { Type = Constants.USER_PASSWORD, Value = "abc".EncryptAes(sharedSecret) }] } };

        var password = new ManageActionToPasswordConverter(options, Serilog.Core.Logger.None).Convert(action, null, null);

        // SHA-1 of "abc" is A9993E36...9CD0D89D.
        Assert.Equal("{SHA}qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", password.Value);
    }
}
