/*
 * Checks that the processing worker runs its registered job as a hosted BackgroundService. It also
 * checks that a job failure surfaces through ExecuteTask.
 */
using MelveVia.Framework.Worker.Api;
using MelveVia.Framework.Worker.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace MelveVia.ADSync.Tests.Worker;

public class ProcessingServiceWorkerTests
{
    [Fact]
    public async Task TheWorkerRunsUntilItsJobsEndAndPassesOnTheirErrors()
    {
        using var services = new ServiceCollection().AddProcessingServiceWorker().AddProcessingService<FailingJob>().BuildServiceProvider();
        var worker = (BackgroundService)services.GetRequiredService<IHostedService>();

        await worker.StartAsync(CancellationToken.None);

        // ExecuteTask is set by StartAsync; awaiting it waits for the job to end and rethrows its
        // error.
        await Assert.ThrowsAsync<InvalidOperationException>(() => worker.ExecuteTask!);
    }

    private class FailingJob : IProcessingService
    {
        public async Task ExecuteAsync(CancellationToken cancellationToken)
        {
            // Awaiting before throwing makes the failure come after StartAsync returns, so it
            // arrives through ExecuteTask rather than through StartAsync.
            await Task.Delay(10, cancellationToken);
            throw new InvalidOperationException("failed after its first await");
        }
    }
}
