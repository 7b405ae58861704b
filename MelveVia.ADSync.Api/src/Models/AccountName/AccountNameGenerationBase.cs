/*
 * Defines the account name generation strategies as serializable types. Each type reports its kind
 * through the abstract Type property, so callers can tell which strategy they hold from that
 * value.
 */
using System.Diagnostics.CodeAnalysis;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models.AccountName
{
    [System.Serializable]
    public abstract class AccountNameGenerationBase
    {
        /// <summary>
        /// The protected constructor means only subclasses can create instances.
        /// </summary>
        protected AccountNameGenerationBase() { }

        public abstract AccountNameGenerationType Type { get; }
    }

    [System.Serializable]
    public class ShortAccountNameGeneration : AccountNameGenerationBase
    {
        public ShortAccountNameGeneration()
        {
        }

        public override AccountNameGenerationType Type => AccountNameGenerationType.Short;
    }

    [ExcludeFromCodeCoverage]
    [System.Serializable]
    public class TruncatedAccountNameGeneration : AccountNameGenerationBase
    {
        public TruncatedAccountNameGeneration()
        {
        }

        public override AccountNameGenerationType Type => AccountNameGenerationType.Truncate;
    }

    [ExcludeFromCodeCoverage]
    [System.Serializable]
    public class TruncatedDelimitedAccountNameGeneration : AccountNameGenerationBase
    {
        /// <summary>
        /// Defaults to "." when not set.
        /// </summary>
        public string Delimiter { get; set; } = ".";

        /// <summary>
        /// Defaults to 9 when not set.
        /// </summary>
        public int MaxIndex { get; set; } = 9;

        public TruncatedDelimitedAccountNameGeneration()
        {
        }

        public override AccountNameGenerationType Type => AccountNameGenerationType.TruncateDelimited;
    }
}
