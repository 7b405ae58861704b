// Runs three Framework parts the service itself does not call: a processing service under the
// worker (MelveVia.Framework.Worker), data protection (MelveVia.Framework.Cryptography.Windows) and
// one-field UI validation (MelveVia.Framework.Validation).
using FluentValidation;
using MelveVia.Framework.Cryptography.Api.Services;
using MelveVia.Framework.Cryptography.Windows.Extensions;
using MelveVia.Framework.Validation;
using MelveVia.Framework.Worker.Api;
using MelveVia.Framework.Worker.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

// Runs as a generic host; logging providers are cleared so that only this job's Console output
// appears.
var builder = Host.CreateApplicationBuilder(args);
builder.Logging.ClearProviders();
// Registers the Windows data protection service, the worker that runs processing services, and
// ExampleJob as the one service it runs.
builder.Services.AddWindowsCryptography()
                .AddProcessingServiceWorker()
                .AddProcessingService<ExampleJob>();
await builder.Build().RunAsync();

internal class ExampleJob(IProtectDataService protector, IHostApplicationLifetime lifetime) : IProcessingService
{
    public async Task ExecuteAsync(CancellationToken cancellationToken)
    {
        Console.WriteLine("Processing service started");

        const string plain = "example secret";
        // Protect hands back the entropy it used, and Unprotect needs that same entropy to recover
        // the text.
        var protectedData = protector.Protect(plain, out var entropy);
        var back = protector.Unprotect(protectedData, entropy);
        Console.WriteLine($"Protected: {Convert.ToBase64String(protectedData)}");
        // Compares the protected bytes with the plain UTF-8 bytes to show the text is not stored
        // as it is.
        Console.WriteLine($"Differs from plain: {!protectedData.SequenceEqual(System.Text.Encoding.UTF8.GetBytes(plain))}");
        Console.WriteLine($"Unprotected: {back} (equal: {back == plain})");

        var validator = new PersonValidator();
        // "Ada" passes the NotEmpty rule, while the empty name fails it and prints its error
        // messages.
        foreach (var person in new[] { new Person("Ada"), new Person("") })
        {
            var errors = await validator.ValidateValue(person, nameof(Person.Name));
            Console.WriteLine($"Name '{person.Name}': {(errors.Any() ? string.Join("; ", errors) : "valid")}");
        }

        Console.WriteLine("Processing service done, stopping");
        // Stopping the application lets RunAsync above return, so the program ends after one pass.
        lifetime.StopApplication();
    }
}

internal record Person(string Name);

internal class PersonValidator : UiValidatorBase<Person>
{
    public PersonValidator() => RuleFor(p => p.Name).NotEmpty();
}
