namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Outcome of one directory change, as reported by the object service.
    /// </summary>
    public enum ObjectChangeStatus
    {
        /// <summary>
        /// Not specified, returns an error if found
        /// </summary>
        NotSpecified,

        /// <summary>
        /// There were no errors encountered and the change was executed successfully
        /// </summary>
        Success,

        /// <summary>
        /// The change had errors and was not executed successfully
        /// </summary>
        Failure
    }
}
