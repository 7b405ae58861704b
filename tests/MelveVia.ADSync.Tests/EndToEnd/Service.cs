using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using MelveVia.ADSync.Manage.Models.Manage;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Stubs.Manage;

namespace MelveVia.ADSync.Tests.EndToEnd;

/// <summary>
/// The service in process, as Program builds it, on a fresh SQLite file; certUrl is answered in
/// process with the Manage stand-in's certificates. The factory finds Program through a type of its
/// assembly, as the stand-in has a Program of its own.
/// </summary>
internal sealed class Service : WebApplicationFactory<MelveVia.ADSync.Commands.InboundChangeCommandHandler>
{
    public const string Domain = "example.test";
    public static readonly ManageSigner Signer = new("0123456789abcdef0123456789abcdef");

    public string DatabasePath { get; } = Path.Combine(Path.GetTempPath(), $"adsync-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("SqliteOptions:DataPath", DatabasePath);
        builder.ConfigureTestServices(services =>
            services.AddHttpClient(string.Empty).ConfigurePrimaryHttpMessageHandler(() => new CertificatesHandler()));
    }

    private class CertificatesHandler : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(Signer.CertificatesJson, Encoding.UTF8, "application/json") });
    }

    /// <summary>Posts a request as Manage does; null when the service refuses it.</summary>
    public async Task<ManageResponse> SendAsync(string plainXml)
    {
        var message = new HttpRequestMessage(HttpMethod.Post, "/") { Content = new StringContent(Signer.SignRequest(plainXml), Encoding.UTF8, "application/xml") };
        message.Headers.TryAddWithoutValidation("WWW-Authenticate", Signer.AuthorizationHeader(Domain));
        var response = await CreateClient().SendAsync(message);
        return response.IsSuccessStatusCode ? Signer.DecryptResponse(await response.Content.ReadAsStringAsync()) : null;
    }

    /// <summary>The sample request of stubs/Manage/requests.</summary>
    public static string Sample(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "requests", name + ".xml"));
}

/// <summary>
/// A fresh copy of the seed directory for each test, through ADSYNC_DIRECTORY_FILE; the variable is
/// set back afterwards, as the other directory tests share it.
/// </summary>
public sealed class StandInDirectory : IDisposable
{
    private readonly string _previous = Environment.GetEnvironmentVariable("ADSYNC_DIRECTORY_FILE");
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"directory-{Guid.NewGuid():N}.json");

    public StandInDirectory()
    {
        File.Copy(Path.Combine(AppContext.BaseDirectory, "directory.json"), _file);
        Environment.SetEnvironmentVariable("ADSYNC_DIRECTORY_FILE", _file);
    }

    /// <summary>The attributes of the entry with this DN, null when there is none.</summary>
    public JsonObject Entry(string distinguishedName) =>
        JsonNode.Parse(File.ReadAllText(_file))!["entries"]!.AsObject()
            .FirstOrDefault(e => string.Equals(e.Key, distinguishedName, StringComparison.OrdinalIgnoreCase)).Value?.AsObject();

    public static string First(JsonObject entry, string attribute) => entry?[attribute]?[0]?.GetValue<string>();

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("ADSYNC_DIRECTORY_FILE", _previous);
        File.Delete(_file);
    }
}
