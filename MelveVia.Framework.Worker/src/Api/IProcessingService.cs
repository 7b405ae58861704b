/*
 * Asynchronous work given a CancellationToken; ExampleJob in the examples shows an implementation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace MelveVia.Framework.Worker.Api;

public interface IProcessingService
{
    Task ExecuteAsync(CancellationToken cancellationToken);
}
