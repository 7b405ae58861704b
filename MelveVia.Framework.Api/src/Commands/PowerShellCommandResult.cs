/*
 * Holds the output and error text of a PowerShell command as two independent settable strings.
 */
namespace MelveVia.Framework.Api.Commands
{
    /// <summary>
    /// The attribute keeps this class out of code coverage results.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class PowerShellCommandResult : ICommandResult
    {
        private string _output;
        private string _error;
        public string Output
        {
            get { return _output; }
            set { _output = value; }
        }
        public string Error
        {
            get { return _error; }
            set { _error = value; }
        }
    }
}
