/*
 * Runs delegates with retries. The void and task-only overloads wrap the action so it returns
 * true, then forward it to the typed overloads. ExecuteAsync<TResult> calls the action in a loop,
 * logging each failure and waiting through RetryHelper.Backoff, until the action succeeds or the
 * retry limit in _config is passed. TryExecuteAndPrint makes a single attempt and reports the
 * outcome as a RetryResult.
 */
using Serilog;
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Util
{
	public partial class RetryExecuterBase : IRetryExecuter
	{
		public IRetryExecuterConfiguration _config;
		public RetryExecuterBase()
		{
			_config = new RetryExecuterManualConfiguration(20, 250, RetryHelper.MAX_SLEEP_TIME);
		}

		public RetryExecuterBase(IRetryExecuterConfiguration config)
		{
			_config = config;
		}

		public void Execute(Action action, string actionInfo)
		{
			this.Execute(() =>
			{
				action();
				return true;
			}, actionInfo);
		}

		/// <summary>
		/// A NonRetryableException never returns a result. It is thrown again, through the inner
		/// exception's Rethrow when there is one, and otherwise as it is.
		/// </summary>
		private RetryResult<TResult> TryExecuteAndPrint<TResult>(Func<TResult> action, string actionInfo)
		{
			try
			{
				var result = action();
				var retryResult = new RetryResult<TResult>();
				retryResult.SetSucceeded(true);
				retryResult.SetValue(result);
				return retryResult;
			}
			catch (NonRetryableException e)
			{
				//Log
				Log.Logger.Warning(e, "Non-retryable error detected during: '" + actionInfo + "'.");
				if (e.InnerException != null)
				{
					e.InnerException.Rethrow();
				}

				throw;
			}
			catch (ImmediateRetryIgnoreErrorException e)
			{
				//Log
				Log.Logger.Debug(e.Message + ", ignoring during: '" + actionInfo + "'.");
				// Logged only at Debug level, but otherwise gives the same failed result as any
				// other error.
				var retryResult = new RetryResult<TResult>();
				retryResult.SetError(e);
				retryResult.SetSucceeded(false);
				return retryResult;
			}
			catch (Exception e)
			{
				//Log
				Log.Logger.Warning(e, "Retryable error detected during: '" + actionInfo + "'.");
				var retryResult = new RetryResult<TResult>();
				retryResult.SetError(e);
				retryResult.SetSucceeded(false);
				return retryResult;
			}
		}

		public async Task ExecuteAsync(Func<Task> action, string actionInfo)
		{
			await this.ExecuteAsync(async () =>
			{
				await action();
				return true;
			}, actionInfo);
		}

		public async Task<TResult> ExecuteAsync<TResult>(Func<Task<TResult>> action, string actionInfo)
		{
			// The action runs at most RetryCount + 1 times. With RetryCount 20, failures at
			// counters 0 to 19 each wait and retry, and the failure at counter 20 is rethrown. A
			// zero or negative limit gives one attempt.
			int retryCounter = 0;
			while (true)
			{
				try
				{
					return await action();
				}
				catch (Exception exception)
				{
					// Any exception type is retried here, with no special case.
					Log.Logger.Debug($"Got the exception during the execution: '{exception}'");
					if (retryCounter >= _config.RetryCount)
					{
						Log.Logger.Warning<string>(exception, "Skip retrying '{ActionInfo}' because maximum retry attempts is reached!", actionInfo);
						Log.Logger.Debug("Print internal stack trace: " + Environment.StackTrace);
						throw;
					}
				}

				Log.Logger.Debug("Retry. Attempt '{AttemptNumber}'. Doing: '{ActionInto}'", retryCounter + 1, actionInfo);

				// Blocks the current thread rather than awaiting, so the calling thread is held
				// for the whole wait.
				RetryHelper.Backoff(retryCounter, _config.SleepTime, _config.MaxSleep);
				retryCounter++;
			}
		}

		/// <summary>
		/// Outcome of one attempt. A new instance reports failure, with no value and no error,
		/// until it is set.
		/// </summary>
		private sealed class RetryResult<T>
		{
			private bool _succeeded;
			private T _value;
			private Exception _error;

			public bool IsSucceeded()
			{
				return _succeeded;
			}

			public void SetSucceeded(bool succeeded)
			{
				_succeeded = succeeded;
			}

			public T GetValue()
			{
				return _value;
			}

			public void SetValue(T value)
			{
				_value = value;
			}

			public Exception GetError()
			{
				return _error;
			}

			public void SetError(Exception error)
			{
				_error = error;
			}
		}
	}
}
