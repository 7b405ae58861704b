/*
 * Settings for one directory domain: credentials, Base, the object classes of users and groups,
 * the hosts to contact, how account names are generated, and the user and group filters.
 * HostDetails gives one host's name, port and SSL flag and refers back to a domain.
 */
using System;
using MelveVia.ADSync.Api.Models.AccountName;
using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models
{
    [Serializable]
    public class DomainDetails
    {
        public string Name { get; set; }
        public string Domain { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string Base { get; set; }
        /// <summary>Comma-separated object classes of users.</summary>
        public string UserClass { get; set; }
        /// <summary>Comma-separated object classes of groups.</summary>
        public string GroupClass { get; set; }
        public string TargetHostName { get; set; }
        public bool UseLdap { get; set; }
        public DomainAuthenticationMode AuthenticationMode { get; set; }
        public HostDetails[] Hosts { get; set; }
        public AccountNameGenerationBase AccountNameGeneration { get; set; }
        public Filter<UserField>[] UserFilters { get; set; }
        public Filter<GroupField>[] GroupFilters { get; set; }
    }

    [Serializable]
    public class HostDetails
    {
        /// <summary>
        /// Starts as an empty DomainDetails, so Domain is not null unless a caller assigns null.
        /// </summary>
        public DomainDetails Domain { get; set; } = new DomainDetails();
        public string HostName { get; set; }
        public int Port { get; set; }
        public bool UseSsl { get; set; }
    }
}
