namespace MelveVia.ADSync.Manage.Models
{
    using MelveVia.ADSync.Manage.Services;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Class defines controller value setup options
    /// </summary>
    public class ManageSetup
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageSetup"/>
        /// </summary>
        public ManageSetup()
        {
        }

        /// <summary>
        /// Defaults to true, so consumers get connected services registered unless they switch this
        /// off.
        /// </summary>
        private bool registerConnectedServices = true;

        /// <summary>
        /// Gets or sets whether connected services are registered or not.
        /// Enabling this flag allows consumers to call &apos<see cref="ConnectedDependenciesServices"/>&apos
        /// to auto-register required services.
        /// </summary>
        public bool RegisterConnectedServices { get => registerConnectedServices; set => registerConnectedServices = value; }

        /// <summary>
        /// Also defaults to true; both flags must be cleared explicitly to skip registration.
        /// </summary>
        private bool registerOptionsServices = true;

        /// <summary>
        /// Gets or sets whether options services are registered or not.
        /// Enabling this flag allows consumers to call &apos<see cref="OptionsServices"/>&apos
        /// to auto-register required services.
        /// </summary>
        public bool RegisterOptionsServices { get => registerOptionsServices; set => registerOptionsServices = value; }
    }
}
