namespace MelveVia.ADSync.Manage.Models.Validation
{
    /// <summary>
    /// The parameter names of the WWW-Authenticate header, also the names inside the signed text.
    /// Timestamp is in Unix seconds (UTC), Signature in Base64url, Algorithm e.g. SHA256withRSA.
    /// </summary>
    internal static class RequestParameters
    {
        public const string ClientId = "ClientId";
        public const string Domain = "Domain";
        public const string Nonce = "Nonce";
        public const string Timestamp = "Timestamp";
        public const string Fingerprint = "Fingerprint";
        public const string Signature = "Signature";
        public const string Algorithm = "Algorithm";
    }
}
