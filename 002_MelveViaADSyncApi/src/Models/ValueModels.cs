using MelveVia.ADSync.Api.Values;

namespace MelveVia.ADSync.Api.Models
{
    public class ObjectSidString
    {
        public string Value { get; set; }
    }

    public class Password
    {
        public PasswordType Type { get; set; }
        public string Value { get; set; }
    }

    public class VelocityItem
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }
}
