namespace MelveVia.ADSync.Api.Values
{
    /// <summary>
    /// Defines two kinds of password that can be used when setting account credentials. 
    /// </summary>
    public enum PasswordType
    {
        /// <summary>
        /// SHA1 hashed, salted, derived encoded value
        /// </summary>
        Sha1,
        /// <summary>
        /// Unicode derived binary encoding of Windows NT/AD password
        /// </summary>
        Unicode
    }
}
