/*
 * Identifies a directory object by its Identifier plus location and SID details. One constructor
 * fills the distinguished name, name, domain and OU path, the other fills the object GUID, and the
 * parameterless one leaves everything to setters.
 */
using System;

namespace MelveVia.ADSync.Api.Models
{
    /// <summary>
    /// Names one directory object; two identifiers are equal when their Identifier is.
    /// </summary>
    [Serializable]
    public class ObjectIdentifier : IEquatable<ObjectIdentifier>
    {
        public ObjectIdentifier()
        {
        }

        public ObjectIdentifier(string identifier, string distinguishedName, string name, string domain, byte[] objectSid, string objectSidString, string[] ouPath)
        {
            Identifier = identifier;
            DistinguishedName = distinguishedName;
            Name = name;
            Domain = domain;
            ObjectSid = objectSid;
            ObjectSidString = objectSidString;
            OuPath = ouPath;
        }

        public ObjectIdentifier(string identifier, string objectGuid, byte[] objectSid, string objectSidString)
        {
            Identifier = identifier;
            ObjectGuid = objectGuid;
            ObjectSid = objectSid;
            ObjectSidString = objectSidString;
        }

        public string Identifier { get; set; }
        public string DistinguishedName { get; set; }
        public string Name { get; set; }
        public string Domain { get; set; }
        public string ObjectGuid { get; set; }
        public byte[] ObjectSid { get; set; }
        public string ObjectSidString { get; set; }
        public string[] OuPath { get; set; }

        /// <summary>
        /// Two instances with different distinguished names or SIDs but the same Identifier are
        /// equal, and two with a null Identifier are equal too.
        /// </summary>
        public bool Equals(ObjectIdentifier other) => other != null && Identifier == other.Identifier;

        public override bool Equals(object obj) => Equals(obj as ObjectIdentifier);

        /// <summary>
        /// Hash and equality both rest on the settable Identifier, so changing it while the object
        /// is a HashSet member or dictionary key leaves it unfindable.
        /// </summary>
        public override int GetHashCode() => Identifier?.GetHashCode() ?? 0;
    }
}
