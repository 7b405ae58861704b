using System;

namespace MelveVia.ADSync.Util
{
	public partial class RetryExecuterBase
	{
		/// <summary>
		/// Runs the action until it succeeds or the retries are spent, then rethrows the last
		/// error. An ImmediateRetryIgnoreErrorException is retried without waiting.
		/// </summary>
		public TResult Execute<TResult>(Func<TResult> action, string actionInfo)
		{
			int retryCounter = 0;
			while (true)
			{
				var result = TryExecuteAndPrint(action, actionInfo);
				if (result.IsSucceeded())
				{
					return result.GetValue();
				}

				if (retryCounter >= _config.RetryCount)
				{
					result.GetError().Rethrow();
				}

				if (result.GetError() is not ImmediateRetryIgnoreErrorException)
				{
					RetryHelper.Backoff(retryCounter, _config.SleepTime, _config.MaxSleep);
				}
				retryCounter++;
			}
		}
	}
}
