/*
 * Retry settings read by the executer: the retry limit, the base wait and the wait ceiling, in
 * milliseconds.
 */
namespace MelveVia.ADSync.Util
{
	public interface IRetryExecuterConfiguration
	{
		int RetryCount { get; }

		int SleepTime { get; }

		int MaxSleep { get; }
	}
}
