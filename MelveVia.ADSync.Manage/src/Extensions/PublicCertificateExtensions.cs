/*
 * Extracts DER bytes from a PEM certificate and verifies signatures against a certificate chosen
 * by name from a collection. GetRaw strips the begin and end markers and carriage returns and
 * drops blank lines, leaving Base64 text joined by '\n', which FromBase64String accepts because it
 * skips whitespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveVia.ADSync.Manage.Models;
using Org.BouncyCastle.X509;

namespace MelveVia.ADSync.Manage.Extensions
{
    internal static class PublicCertificateExtensions
    {
        public static byte[] GetDerBytes(this PublicCertificate publicCertificate)
        {
            return Convert.FromBase64String(publicCertificate.GetRaw());
        }

        public static string GetRaw(this PublicCertificate publicCertificate)
        {
            return string.Join('\n',
                publicCertificate.X509CertificateInPemFormat.Replace(Constants.BEGIN_CERTIFICATE, string.Empty)
                    .Replace(Constants.END_CERTIFICATE, string.Empty)
                    .Replace("\r", string.Empty)
                    .Split('\n').Where(l => !string.IsNullOrEmpty(l)));
        }
        
        public static bool VerifySignatureWithCertificate(this IEnumerable<PublicCertificate> publicCertificates, string certificateName, byte[] stringToVerify, byte[] signature, string hashAlgorithm)
        {
            var verified = false;
            // Names are compared exactly and the first match wins; with no match, the method
            // returns false without parsing anything.
            var publicCertificate = publicCertificates.FirstOrDefault(p => p.CertificateName == certificateName);
            if (publicCertificate != null)
            {
                // An empty hash algorithm defaults to SHA256withRSA.
                verified = new X509CertificateParser().ReadCertificate(publicCertificate.GetDerBytes())
                    .VerifySignature(stringToVerify, signature, String.IsNullOrEmpty(hashAlgorithm) ? Constants.SIGNATURE_ALGORITHM : hashAlgorithm);
            }

            return verified;
        }
    }
}
