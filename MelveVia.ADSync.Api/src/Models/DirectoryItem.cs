/*
 * Holds a directory entry's distinguished name, display name and item types.
 */
using System.Diagnostics.CodeAnalysis;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models
{
    [ExcludeFromCodeCoverage]
    public class DirectoryItem
    {
        private string _dn;
        private string _name;
        /// <summary>
        /// Every field starts as null or default until it is set.
        /// </summary>
        private DirectoryItemTypes _types;

        public DirectoryItem()
        {
        }

        public string DistinguishedName
        {
            get => _dn;
            set => _dn = value;
        }

        public string Name
        {
            get => _name;
            set => _name = value;
        }

        public DirectoryItemTypes Types
        {
            get => _types;
            set => _types = value;
        }
    }
}
