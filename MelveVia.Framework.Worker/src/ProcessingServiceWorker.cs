/*
 * Runs every registered IProcessingService concurrently as a hosted background job, each from its
 * own dependency-injection scope and each given the host's stopping token. The worker's task
 * finishes only once all jobs have finished.
 */
using MelveVia.Framework.Worker.Api;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MelveVia.Framework.Worker;

internal class ProcessingServiceWorker : BackgroundService
{
    private readonly IServiceScopeFactory _serviceScopeFactory;

    public ProcessingServiceWorker(IServiceScopeFactory serviceScopeFactory)
    {
        _serviceScopeFactory = serviceScopeFactory;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // This scope only lists the registered job types. Each job is then resolved again from a
        // scope of its own, so jobs never share scoped dependencies.
        using var listingScope = _serviceScopeFactory.CreateScope();
        // The awaited WhenAll completes after every job ends, and rethrows if any job faulted.
        await Task.WhenAll(listingScope
                                           .ServiceProvider.GetServices<IProcessingService>()
                                           .Select(processingService => processingService.GetType())
                                           .Select(processingServiceType =>
                                           {
                                               // This scope is not disposed here; the started task
                                               // owns it and disposes it once the job ends.
                                               var scope = _serviceScopeFactory.CreateScope();

                                               var processingService = scope.ServiceProvider.GetServices<IProcessingService>()
                                                                  .First(service => service.GetType().IsAssignableTo(processingServiceType));

                                               // If stoppingToken is already cancelled, StartNew
                                               // never starts the job.
                                               return Task.Factory.StartNew(async () =>
                                               {
                                                   using (scope)
                                                   {
                                                       await processingService.ExecuteAsync(stoppingToken);
                                                   }
                                               }, stoppingToken).Unwrap();
                                           }));
    }
}
