/*
 * Hosts the sync service as a web app. It registers its services, calls RunDataMigrate, and
 * answers POST requests on the root path by handing the body and headers to the inbound connector
 * command handler, returning the result as XML.
 */
using MelveVia.ADSync.Api.Commands;
using MelveVia.ADSync.Data.EF.Sqlite.Extensions;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Repositories.Extensions;
using MelveVia.ADSync.Extensions;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.Framework.AspNetCore.Extensions;
using MelveVia.Framework.Conversion.Country.Extensions;
using MelveVia.Framework.Log.Extensions;
using MelveVia.Framework.Templating;
using Serilog;

// Serilog's static Log.Logger is set first, so code that uses it before Build writes to the
// console.
Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();

var builder = WebApplication.CreateBuilder(args);
builder.Services
    .AddSerilog()
    .AddCountryConversion()
    .AddTemplating()
    .AddSqliteData(builder.Configuration)
    .AddDirectoryServicesRepositories()
    .AddDirectoryServices()
    .AddAdSyncManageConnector(builder.Configuration)
    .AddAdSync()
    .AddHttpClient();

var app = builder.Build();
// Runs after Build and before Run, so it finishes before the first request is served.
app.RunDataMigrate();
app.MapPost("/", async (HttpContext context) =>
{
    using var reader = new StreamReader(context.Request.Body);
    var command = new InboundConnectorCommand { Content = await reader.ReadToEndAsync(), Headers = context.GetRequestHeaderDictionary() };
    // Resolved from the request's own scope, so scoped services live for this request only.
    var result = await context.RequestServices.GetRequiredService<IInboundConnectorCommandHandler>().ExecuteAsync(command);
    return Results.Content(result.Content, "application/xml");
});
app.Run();
