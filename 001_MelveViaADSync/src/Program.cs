using MelveVia.ADSync.Data.EF.Sqlite.Extensions;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Repositories.Extensions;
using MelveVia.ADSync.Extensions;
using MelveVia.Framework.Conversion.Country.Extensions;
using MelveVia.Framework.Log.Extensions;
using MelveVia.Framework.Templating;
using Serilog;

Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();

var builder = WebApplication.CreateBuilder(args);
builder.Services
    .AddSerilog()
    .AddCountryConversion()
    .AddTemplating()
    .AddSqliteData(builder.Configuration)
    .AddDirectoryServicesRepositories()
    .AddDirectoryServices();

var app = builder.Build();
app.RunDataMigrate();
app.Run();
