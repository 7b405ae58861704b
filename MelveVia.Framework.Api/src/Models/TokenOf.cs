namespace MelveVia.Framework.Api.Models
{
    /// <summary>
    /// A value that stands for the type T, so code can switch on the type through default(TokenOf&lt;T&gt;).
    /// </summary>
    public struct TokenOf<T>
    {
    }
}
