/*
 * Contract for running a synchronous or asynchronous action with retries, labelled by a
 * description for logging.
 */
using System;
using System.Threading.Tasks;

namespace MelveVia.ADSync.Util
{
	public interface IRetryExecuter
	{
		TResult Execute<TResult>(Func<TResult> action, string actionInfo);

		void Execute(Action action, string actionInfo);

		Task ExecuteAsync(Func<Task> action, string actionInfo);
	}
}
