using System;
using System.ComponentModel;

namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Describes the kinds of entry within a directory.  Used for more specific views of the directory tree.
    /// </summary>
    [Flags]
    public enum DirectoryItemTypes
    {
        /// <summary>
        /// None specified, filter parsing will error if this value is used
        /// </summary>
        None = 0,

        /// <summary>
        /// objectClass value(s) for representing a user
        /// </summary>
        [Description("person,user")]
        User = 1,

        /// <summary>
        /// objectClass value(s) for representing a computer
        /// </summary>
        [Description("computer")]
        Computer = 2,

        /// <summary>
        /// objectClass value(s) for representing a group
        /// </summary>
        [Description("group")]
        Group = 4,

        /// <summary>
        /// objectClass value(s) for representing a printer
        /// </summary>
        [Description("printer")]
        Printer = 8,

        /// <summary>
        /// objectClass value(s) for representing an organisational unit
        /// </summary>
        [Description("organizationalUnit")]
        OrganisationalUnit = 16,

        /// <summary>
        /// objectClass value(s) for representing a container
        /// </summary>
        [Description("*")]
        Container = 32,

        /// <summary>
        /// objectClass value(s) for representing a built-in group
        /// </summary>
        [Description("*")]
        BuiltIn = 64,

        /// <summary>
        /// objectClass value(s) for representing a lost and found container
        /// </summary>
        [Description("*")]
        LostAndFound = 128,

        /// <summary>
        /// objectClass value(s) for representing a system container
        /// </summary>
        [Description("*")]
        System = 256,
        [Description("contact")]
        Contact = 512,
        [Description("domainDNS")]
        DomainDns = 1024,
        [Description("foreignSecurityPrincipal")]
        ForeignSecurityPrincipal = 2048,
        [Description("*")]
        Other = 4096
    }
}
