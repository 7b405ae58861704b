namespace MelveVia.ADSync.Manage.Services
{
    using System;

    /// <summary>
    /// Class provides execution identifiers
    /// </summary>
    internal class ExecutionIdService : IExecutionIdService
    {
        /// <summary>
        /// Instantiates new classs instance of <see cref="ExecutionIdService"/>
        /// </summary>
        public ExecutionIdService()
        {
        }

        /// <summary>
        /// Gets a new GUID
        /// </summary>
        /// <returns>Returns an execution identifier</returns>
        public Guid GetExecutionId()
        {
            // A fresh random identifier every call; nothing is cached, so callers must keep the
            // value to correlate a run.
            return Guid.NewGuid();
        }
    }
}
