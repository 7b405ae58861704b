/*
 * Marks a data-contract change value base that adds no members.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace MelveVia.ADSync.Api.Models.ChangeValues
{
    [DataContract]
    [ExcludeFromCodeCoverage]
    public abstract class GenericChangeValueBase : ChangeValueBase
    {
    }
}
