using System;

namespace MelveVia.ADSync.Api.Models
{
    public class MonitorOptions
    {
        public DomainDetails DefaultDomain { get; set; }
        public ManageSettings Manage { get; set; }
        public string PasswordType { get; set; }

        /// <summary>
        /// Gives a filter without a domain the default domain, and without a search base that
        /// domain's base.
        /// </summary>
        public Filter<T> InitialiseFilter<T>(Filter<T> filter) where T : Enum
        {
            filter.Domain ??= DefaultDomain;
            filter.SearchBase ??= filter.Domain?.Base;
            return filter;
        }
    }

    public class ManageSettings
    {
        public string CertUrl { get; set; }
        public string PrimaryDomain { get; set; }
        public string SharedSecret { get; set; }
        public int MaximumParallelism { get; set; }
    }
}
