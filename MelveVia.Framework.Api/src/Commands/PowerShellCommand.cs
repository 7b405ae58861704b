/*
 * Carries a PowerShell input string through a plain get/set property.
 */
namespace MelveVia.Framework.Api.Commands
{
    public class PowerShellCommand : ICommand
    {
        private string _input;
        public string Input
        {
            get { return _input; }
            set { _input = value; }
        }
    }
}
