/*
 * Holds the fixed strings and numbers the Manage connector shares: authentication field names,
 * certificate and signature markers, result codes, the options file location and log messages. All
 * are compile-time constants except OptionsFilePath and TimestampTolerance, which need values
 * known only at run time.
 */
using System;
using System.IO;

namespace MelveVia.ADSync.Manage
{
    internal static class Constants
    {
        public const string CP_PUBLIC_CERT = "cp_cert";
        public const string CP_AUTH_CONSUMER_KEY = "cpauth_consumer_key";
        public const string CP_AUTH_KEY = "cpauth_key";
        public const string CP_AUTH_NONCE = "cpauth_nonce";
        public const string CP_AUTH_TIMESTAMP = "cpauth_timestamp";
        public const string CP_AUTH_VERSION = "cpauth_version";
        public const string CP_AUTH_ALGORITHM = "cpauth_algorithm";
        public const string HEADER_AUTH = "authorization";
        public const string SIGNATURE_ALGORITHM = "SHA256withRSA";
        public const string CP_AUTH_SIGNATURE = "cpauth_signature";
        public const string SIGNATURE_TAG = "Signature";
        /// <summary>
        /// These two are the standard PEM armour lines that enclose a Base64 certificate body.
        /// </summary>
        public const string END_CERTIFICATE = "-----END CERTIFICATE-----";
        public const string BEGIN_CERTIFICATE = "-----BEGIN CERTIFICATE-----";
        public const string SIGNATURE_VALUE_TAG = "SignatureValue";
        public const int CODE_SUCCESS = 200;
        public const int CODE_PARTIAL = 207;
        public const int CODE_FAILURE = 500;        
        public const string VERSION = "2.00";
        public const string OPTIONS_FILE_NAME = "options.xml";
        /// <summary>
        /// A relative path built with the platform's separator char, e.g. Options\options.xml on
        /// Windows. It is static readonly because that char is not a constant.
        /// </summary>
        public static readonly string OptionsFilePath = $"Options{Path.DirectorySeparatorChar}{OPTIONS_FILE_NAME}";
        public const string MAIL_FIELD = "mail";
        /// <summary>
        /// Embeds the value of CODE_SUCCESS as literal text, so the two must be changed together.
        /// </summary>
        public const string MESSAGE_SUCCESS = "Code: 200. Message: Success";
        public const string USER_PASSWORD = "userPassword";
        /// <summary>
        /// A TimeSpan can't be const, hence static readonly; the span is five minutes.
        /// </summary>
        public static readonly TimeSpan TimestampTolerance = TimeSpan.FromMinutes(5);
        public const string SHA1 = "SHA-1";
        public const string AES = "AES";
        // OptionsFilePath has no placeholders, so the options file is Options/options.xml in the
        // working folder, else beside the program (ConfigExtension is appended there).
        public const string AppDataPath = "MelveVia.ADSync";
        public const string ConfigExtension = "";
        public const string OptionsFilePathLogMessage = "Options file path: {FilePath}";
        public const string CannotFindOptionsFile = "Cannot find the options file.";
        public const string CannotReadOptionsFile = "Cannot read the options file.";

        /// <summary>
        /// Nested so that certificate names read as Constants.PublicKeyCertificateName.X.
        /// </summary>
        public static class PublicKeyCertificateName
        {
            /// <summary>
            /// The certificate entry whose body is the document-signing key's SubjectPublicKeyInfo.
            /// </summary>
            public const string VetAdSync = "VetAdSync";
        }
    }
}
