using MelveVia.Framework.Conversion.Country.Extensions;
using MelveVia.Framework.Log.Extensions;
using MelveVia.Framework.Templating;
using Serilog;

Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();

var builder = WebApplication.CreateBuilder(args);
builder.Services
    .AddSerilog()
    .AddCountryConversion()
    .AddTemplating();

var app = builder.Build();
app.Run();
