/*
 * Holds the shared default retry executer and the jittered exponential wait used between retries.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;

namespace MelveVia.ADSync.Util
{
    public class RetryHelper
    {
        public const int THREAD_SLEEP = 200;
        public const int MAX_SLEEP_TIME = 10000;

        public RetryHelper()
        {
        }

        /// <summary>
        /// SetDefaultParams replaces this instance. Callers that already took it from GetDefault
        /// keep the old one.
        /// </summary>
        static IRetryExecuter _retryExecuter = new RetryExecuterBase(new RetryExecuterManualConfiguration(25, 250));

        public static void Backoff(int retryCount, int baseTime = THREAD_SLEEP, int maxTime = RetryHelper.MAX_SLEEP_TIME)
        {
            if (maxTime <= 0)
            {
                maxTime = RetryHelper.MAX_SLEEP_TIME;
            }

			// The wait grows by a factor of 1.3 per retry. A base of 250 at retry 3 gives 549, and
			// from retry 15 (about 12797) the 10000 default ceiling applies.
			var calcWait = (int)((baseTime) * Math.Pow(1.3, retryCount));
			if (calcWait < 0)
            {
				calcWait = maxTime;
            }

			// Adds 0 to 99 ms of jitter on top of the capped wait.
			Thread.CurrentThread.Join(Math.Min(maxTime, calcWait) + SafeRandom.Next(0, 100));
		}

        public static IRetryExecuter GetDefault()
        {
            return _retryExecuter;
        }

        public static void SetDefaultParams(int retryCount, int sleepTime)
        {
            _retryExecuter = new RetryExecuterBase(new RetryExecuterManualConfiguration(retryCount, sleepTime, MAX_SLEEP_TIME));
        }
    }
}
