/*
 * Gives change values an equality check that only compares objects of the same runtime type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace MelveVia.ADSync.Api.Models.ChangeValues
{
    [System.Serializable]
    [ExcludeFromCodeCoverage]
    [DataContract]
    public abstract class ChangeValueBase : System.IEquatable<ChangeValueBase>
    {
        public abstract bool Equals(ChangeValueBase other);

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact runtime type to match before calling the subclass's typed Equals.
            // A derived instance therefore never equals an instance of another subclass.
            return obj.GetType() == GetType() && Equals((ChangeValueBase)obj);
        }

        /// <summary>
        /// Being abstract, this forces each subclass to supply a hash that matches its Equals.
        /// </summary>
        public abstract override int GetHashCode();
    }
}
