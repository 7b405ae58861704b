/*
 * Gives each thread its own System.Random and forwards all calls to it. Each instance is created
 * lazily on first use and seeded with four bytes from a shared cryptographic generator.
 */
using System;
using System.Security.Cryptography;

namespace MelveVia.ADSync.Util
{
	public static class SafeRandom
	{
		private static readonly RNGCryptoServiceProvider Global = new RNGCryptoServiceProvider();

		[ThreadStatic]
		private static Random _local;

		public static int Next()
		{
			return Instance.Next();
		}

		public static int Next(int minValue, int maxValue)
		{
			return Instance.Next(minValue, maxValue);
		}

		/// <summary>
		/// The range includes maxValue. NextInclusive(1, 6) calls Next(1, 7) and can return 1
		/// through 6.
		/// </summary>
		public static int NextInclusive(int minValue, int maxValue)
		{
			return Instance.Next(minValue, maxValue + 1);
		}

		public static int Next(int maxValue)
		{
			return Instance.Next(maxValue);
		}

		public static void NextBytes(byte[] buffer)
		{
			Instance.NextBytes(buffer);
		}

		public static double NextDouble()
		{
			return Instance.NextDouble();
		}

		public static Random Instance
		{
			get
			{
				// Null on a thread's first use, so each thread seeds its generator once and never
				// shares it.
				if (_local == null)
				{
					var buffer = new byte[4];
					Global.GetBytes(buffer);
					_local = new Random(BitConverter.ToInt32(buffer, 0));
				}

				return _local;
			}
		}
	}
}
