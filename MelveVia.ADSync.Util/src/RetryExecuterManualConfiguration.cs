/*
 * Holds a retry count, base sleep time and sleep cap, set once by the constructor through private
 * setters and then exposed read-only through the configuration properties.
 */
namespace MelveVia.ADSync.Util
{
	public class RetryExecuterManualConfiguration : IRetryExecuterConfiguration
	{
		private int _retryCount;
		/// <summary>
		/// Values are stored as given, with no range checks; maxSleep defaults to 10000 ms.
		/// </summary>
		public RetryExecuterManualConfiguration(int retryCount, int sleepTime, int maxSleep = RetryHelper.MAX_SLEEP_TIME)
		{
			SetRetryCount(retryCount);
			SetSleepTime(sleepTime);
			SetMaxSleep(maxSleep);
		}

		/// <summary>
		/// RetryExecuterBase.ExecuteAsync treats this as retries after the first call, so 0 gives a
		/// single attempt and 3 gives four.
		/// </summary>
		public int RetryCount => _retryCount;

		private void SetRetryCount(int retryCount)
		{
			_retryCount = retryCount;
		}

		private int _sleepTime;
		public int SleepTime => _sleepTime;

		private void SetSleepTime(int sleepTime)
		{
			_sleepTime = sleepTime;
		}
		private int _maxSleep;
		public int MaxSleep => _maxSleep;

		private void SetMaxSleep(int maxSleep)
		{
			_maxSleep = maxSleep;
		}
	}
}
