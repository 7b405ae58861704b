using System.Net;
using System.Text;
using FluentValidation;
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Strategies.Inbound;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using Serilog;
using Stubs.Manage;

namespace MelveVia.ADSync.Tests.Manage;

public class InboundConnectorCommandHandlerTests
{
    private const string Domain = "example.test";
    private const string SharedSecret = "0123456789abcdef0123456789abcdef";
    private const string Request = """<request id="r1"><actions><action type="Test" /></actions></request>""";
    /// <summary>
    /// One signer serves both the tests and CertificatesHandler, so the certificates served match
    /// the keys that sign.
    /// </summary>
    private static readonly ManageSigner Signer = new(SharedSecret);

    /// <summary>
    /// The real handler, certificate service and validators, with no action strategy; certUrl is
    /// answered in process with the stand-in's certificates.
    /// </summary>
    private static IInboundConnectorCommandHandler NewHandler()
    {
        var services = new ServiceCollection()
            .AddSingleton(Serilog.Core.Logger.None as ILogger)
            .AddAdSyncManageConnector(new ConfigurationBuilder().Build(), setup => setup.RegisterOptionsServices = false)
            .AddSingleton(Options.Create(new MonitorOptions { Manage = new ManageSettings { CertUrl = "http://127.0.0.1/certificates", PrimaryDomain = Domain, SharedSecret = SharedSecret } }));
        // With no strategy left, any action is answered as unsupported, so these tests need no
        // directory.
        services.RemoveAll<IManageActionStrategy>();
        // Replaces the primary handler of the client registered under this name, so the
        // certificate fetch is answered by CertificatesHandler.
        services.AddHttpClient(string.Empty).ConfigurePrimaryHttpMessageHandler(() => new CertificatesHandler());
        return services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<IInboundConnectorCommandHandler>();
    }

    private class CertificatesHandler : HttpMessageHandler
    {
        /// <summary>
        /// Ignores the request and always answers 200 with the signer's certificates as JSON.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(Signer.CertificatesJson, Encoding.UTF8, "application/json") });
    }

    /// <summary>
    /// The authorization header travels under WWW-Authenticate as a one-item array.
    /// </summary>
    private static InboundConnectorCommand Command(string content, string header) =>
        new() { Content = content, Headers = new Dictionary<string, string[]> { ["WWW-Authenticate"] = [header] } };

    [Theory]
    [InlineData(", Algorithm=SHA256withRSA")]
    [InlineData("")]
    public async Task SignedRequest_IsDecryptedAndAnswered(string algorithm)
    {
        // The algorithm part of the header is either kept or cut out, and both forms must be
        // accepted.
        var header = Signer.AuthorizationHeader(Domain).Replace(", Algorithm=SHA256withRSA", algorithm);
        var result = await NewHandler().ExecuteAsync(Command(Signer.SignRequest(Request), header));

        // The response is decrypted with the signer, and its message shows that the request
        // reached action dispatch.
        Assert.Equal("Action type Test not supported", Assert.Single(Signer.DecryptResponse(result.Content).Results).Message);
    }

    [Theory]
    [InlineData("no header", "WWW-Authenticate")]
    [InlineData("stale timestamp", "Request expired")]
    [InlineData("wrong domain", "Domain in the request authorization header does not match")]
    [InlineData("bad header signature", "Request Authorization signature validation failed")]
    [InlineData("no request element", "There must be one root node")]
    [InlineData("tampered document", "Document signature validation failed")]
    public async Task FaultyRequest_IsRejected(string fault, string message)
    {
        // A timestamp six minutes old is expected to be past the allowed age; the other faults use
        // a current one.
        var header = Signer.AuthorizationHeader(fault == "wrong domain" ? "other.test" : Domain,
            fault == "stale timestamp" ? DateTimeOffset.UtcNow.AddMinutes(-6) : null);
        var content = Signer.SignRequest(Request);
        // Each fault alters one thing. Either the header is missing, the nonce gets a 0 prefix
        // after signing, the request element is removed from the content, or the action type is
        // changed after signing.
        var command = fault switch
        {
            "no header" => new InboundConnectorCommand { Content = content, Headers = new Dictionary<string, string[]>() },
            "bad header signature" => Command(content, header.Replace("Nonce=", "Nonce=0")),
            "no request element" => Command(content.Replace("<VetServiceAPI_ADsync_Request />", ""), header),
            "tampered document" => Command(content.Replace("type=\"Test\"", "type=\"ClearDataCache\""), header),
            _ => Command(content, header)
        };

        // AsTask is needed because ExecuteAsync returns a ValueTask, while ThrowsAsync takes a
        // function returning a Task.
        var error = await Assert.ThrowsAsync<ValidationException>(() => NewHandler().ExecuteAsync(command).AsTask());

        // StartsWith is used, so the check tolerates any details that follow the fixed text.
        Assert.StartsWith(message, Assert.Single(error.Errors).ErrorMessage);
    }
}
