/*
 * Loads the Manage options XML once and caches it in a static field shared by every instance. The
 * first read of Value runs ReadOptions, which looks under the common application-data folder, then
 * beside the entry assembly, and deserializes whichever file exists. A missing or unreadable file
 * is logged and gives null, which is not cached, so the next read of Value tries again.
 */
namespace MelveVia.ADSync.Manage.Services
{
    using MelveVia.ADSync.Manage.Models.Manage;
    using MelveVia.ADSync.Util;
    using MelveVia.Framework.Api.Serializers;
    using MelveVia.Framework.Extensions;
    using System;
    using System.IO;
    using System.Reflection;
    using Serilog;

    /// <summary>
    /// Provides an interface to parsed options XML data
    /// </summary>
    internal class ManageOptionsService : IManageOptionsService
    {
        private readonly IXmlSerializer<ManageOptions> manageOptionsSerializer;

        /// <summary>
        /// Static, so once set the parsed options are shared by all instances of this service.
        /// </summary>
        private static ManageOptions manageOptions;

        private readonly ILogger logger;

        /// <summary>
        /// Instantiates new classs instance of <see cref="ManageOptionsService"/>
        /// </summary>
        public ManageOptionsService(
            ILogger logger,
            IXmlSerializer<ManageOptions> manageOptionsSerializer)
        {
            this.manageOptionsSerializer = manageOptionsSerializer;
            this.logger = logger.ForContext<ManageOptionsService>();
        }

        private ManageOptions ReadOptions()
        {
            // This local shadows the static field, so ReadOptions only returns the result and
            // Value does the caching.
            ManageOptions manageOptions = null;

            try
            {
                string filePath = string.Format(
                    Constants.OptionsFilePath,
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Constants.AppDataPath, Path.DirectorySeparatorChar,
                    Constants.ConfigExtension);

                this.logger.Debug(Constants.OptionsFilePathLogMessage, filePath);

                if (!File.Exists(filePath))
                {
                    Assembly assembly = Assembly.GetEntryAssembly();

                    // With no entry assembly or location, the data-folder path is kept and
                    // reported as missing below; an empty location falls back to the current
                    // directory.
                    if (assembly?.Location != null)
                    {
                        string executableDir = assembly.Location.IsNotNullOrEmpty() ? new FileInfo(assembly.Location).DirectoryName : Directory.GetCurrentDirectory();
                        filePath = Path.Combine(executableDir ?? string.Empty, Constants.OptionsFilePath + Constants.ConfigExtension);
                    }
                }

                this.logger.Debug(Constants.OptionsFilePathLogMessage, filePath);

                if (File.Exists(filePath))
                {
                    using (FileStream stream = File.OpenRead(filePath))
                    {
                        manageOptions = this.manageOptionsSerializer.Deserialize(stream);
                    }
                }
                else
                {
                    this.logger.Error(Constants.CannotFindOptionsFile);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML, is logged and leaves the result null
                // instead of throwing.
                this.logger.Error(ex, Constants.CannotReadOptionsFile);
            }

            return manageOptions;
        }

        /// <summary>
        /// Gets a value for the managements options
        /// </summary>
        public ManageOptions Value => manageOptions ?? (manageOptions = this.ReadOptions());
    }
}
