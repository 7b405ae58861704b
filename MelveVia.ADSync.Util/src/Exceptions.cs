using System;
using System.Runtime.ExceptionServices;

namespace MelveVia.ADSync.Util
{
	/// <summary>An error that the retry executer passes on at once.</summary>
	public class NonRetryableException : Exception
	{
		public NonRetryableException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}

	/// <summary>An error that the retry executer retries at once, without waiting.</summary>
	public class ImmediateRetryIgnoreErrorException : Exception
	{
		public ImmediateRetryIgnoreErrorException(string message) : base(message)
		{
		}
	}

	public static class ExceptionExtensions
	{
		/// <summary>Throws the exception again, keeping its stack trace.</summary>
		public static void Rethrow(this Exception exception) => ExceptionDispatchInfo.Capture(exception).Throw();
	}
}
