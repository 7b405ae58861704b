/*
 * Holds what all changes share: the kind of action, the object's identifier and its previous
 * identifier.
 */
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models
{
    [System.Serializable]
    public abstract class ChangeBase
    {
        protected ChangeBase()
        {
        }

        public ChangeActionType ActionType { get; set; }

        public ObjectIdentifier ObjectIdentifier { get; set; }

        public ObjectIdentifier OldObjectIdentifier { get; set; }
    }
}
