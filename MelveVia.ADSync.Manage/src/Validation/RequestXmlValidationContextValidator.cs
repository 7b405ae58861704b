/*
 * Validates an incoming signed XML request in stages of FluentValidation rules, where later stages
 * run only when earlier ones pass. First the authorization headers must carry five required keys;
 * two independent branches then follow. The header branch checks that the fingerprint names a
 * known certificate, that the timestamp is recent and that the domain matches configuration, and
 * only then verifies the header signature. The document branch requires exactly one request root
 * element and the VetAdSync certificate before verifying the XML signature. Verification errors
 * are logged and reported as failed rules rather than thrown.
 */
using System;
using System.Linq;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Factories;
using MelveVia.ADSync.Manage.Models.Validation;
using MelveVia.Framework;
using MelveVia.Framework.Extensions;
using FluentValidation;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Options;
using Serilog;

namespace MelveVia.ADSync.Manage.Validation
{
    internal class RequestXmlValidationContextValidator : AbstractValidator<RequestXmlValidationContext>
    {
        private readonly IOptions<Api.Models.MonitorOptions> settings;
        private readonly ILogger logger;

        /// <summary>
        /// Rule lambdas read settings and logger only when validation runs, so assigning them after
        /// the chained constructor has registered the rules is enough.
        /// </summary>
        public RequestXmlValidationContextValidator(IOptions<Api.Models.MonitorOptions> settings, ILogger logger) : this()
        {
            this.settings = settings;
            this.logger = logger.ForContext<RequestXmlValidationContextValidator>();
        }

        public RequestXmlValidationContextValidator()
        {
            // Each key is checked case-insensitively, and Signature and Algorithm are not required
            // here; DependentRules adds the later rules so that they run only when every check in
            // this chain passes.
            RuleFor(context => context).Must(context => ValidatePrimaryCertificate(context, RequestParameters.ClientId))
                    .WithMessage(context => $"{RequestParameters.ClientId} is missing")
                .Must(context => ValidatePrimaryCertificate(context, RequestParameters.Domain))
                    .WithMessage(context => $"{RequestParameters.Domain} is missing")
                .Must(context => ValidatePrimaryCertificate(context, RequestParameters.Nonce))
                    .WithMessage(context => $"{RequestParameters.Nonce} is missing")
                .Must(context => ValidatePrimaryCertificate(context, RequestParameters.Timestamp))
                    .WithMessage(context => $"{RequestParameters.Timestamp} is missing")
                .Must(context => ValidatePrimaryCertificate(context, RequestParameters.Fingerprint))
                    .WithMessage(context => $"{RequestParameters.Fingerprint} is missing")
                .DependentRules(AddDependentRules);
        }

        /// <summary>
        /// Header and document rules both depend on the presence checks but not on each other, so a
        /// document error can be reported alongside a header error.
        /// </summary>
        private void AddDependentRules()
        {
            AddHeaderRules();
            AddDocumentRules();
        }

        private void AddHeaderRules()
        {
            // The signature check added by AddAuthorizationHeaderRules runs only when fingerprint,
            // age and domain all pass.
            RuleFor(context => context)
                .Must(context => ValidateFingerprint(context))
                .WithMessage(context =>
                {
                    // The lookup repeats only to quote the received fingerprint in the message.
                    _ = context.AuthorizationHeaders.TryGetValue(RequestParameters.Fingerprint, out var fingerprint, StringComparison.InvariantCultureIgnoreCase);
                    return $"No public certificate matches fingerprint '{fingerprint}'.";
                })
                .Must(context => AgeOfRequest(context) <= Constants.TimestampTolerance)
                .WithMessage(context => $"Request expired an I would not like to authenticate it. It's {AgeOfRequest(context)}.")
                .Must(context => settings.Value
                    .Manage.PrimaryDomain == context.AuthorizationHeaders[RequestParameters.Domain])
                .WithMessage("Domain in the request authorization header does not match the server configuration.")
                .DependentRules(AddAuthorizationHeaderRules);
        }

        private void AddDocumentRules()
        {
            // GetElementsByTagName searches the whole document, not just the top level, so a
            // nested request element also counts toward the required single match.
            RuleFor(context => context.Document.GetElementsByTagName("VetServiceAPI_ADsync_Request").Count)
                .Equal(1, null)
                .WithMessage((context, i) =>
                {
                    // The count picks the message: 2 or more reports duplicates, 0 reports a
                    // missing root.
                    if (i > 0)
                    {
                        return "Only one root node is allowed in the document.";
                    }
                    return "There must be one root node in the document.";
                })
                .DependentRules(AddCertificateRules);
        }

        private void AddAuthorizationHeaderRules()
        {
            RuleFor(context => context)
                .Must(context => ValidateAuthorizationHeader(context))
                .WithMessage("Request Authorization signature validation failed, is the content signed correctly using encoding rules.");
        }

        /// <summary>
        /// The document signature is checked only once the VetAdSync certificate is known to be
        /// present.
        /// </summary>
        private void AddCertificateRules()
        {
            RuleFor(context => context)
                .Must(context => HasVetAdCertificate(context))
                .WithMessage("The public key certificate for document validation is missing.")
                .DependentRules(AddDocumentSignatureRules);
        }

        private void AddDocumentSignatureRules()
        {
            RuleFor(context => context)
                .Must(context => ValidateDocument(context))
                .WithMessage("Document signature validation failed, is the authorization header signed correctly using encoding rules.");
        }

        /// <summary>
        /// Tests only whether the headers contain the key, ignoring case; an empty value still
        /// passes.
        /// </summary>
        private static bool ValidatePrimaryCertificate(RequestXmlValidationContext context, string key)
        {
            return context.AuthorizationHeaders.ContainsKey(key, StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool ValidateFingerprint(RequestXmlValidationContext context)
        {
            _ = context.AuthorizationHeaders.TryGetValue(RequestParameters.Fingerprint, out var fingerprint, StringComparison.InvariantCultureIgnoreCase);
            // The fingerprint is compared to certificate names with ordinal, case-sensitive
            // equality, unlike the case-insensitive header key lookup.
            return fingerprint.IsNotNullOrEmpty() && context.Certificates.Any(c => c.CertificateName == fingerprint);
        }

        private static bool HasVetAdCertificate(RequestXmlValidationContext context)
        {
            return context.Certificates.Any(c => c.CertificateName == Constants.PublicKeyCertificateName.VetAdSync);
        }

        private bool ValidateDocument(RequestXmlValidationContext context)
        {
            var verified = false;
            // Looked up again here, so if no certificate is found the method simply returns false.
            var vetCertificate = context.Certificates.FirstOrDefault(c => c.CertificateName == Constants.PublicKeyCertificateName.VetAdSync);

            if (vetCertificate != null)
            {
                try
                {
                    // The certificate's DER bytes are turned into an RSA key; any failure here or
                    // during verification is logged and leaves verified false.
                    var rsa = RsaCryptoServiceProviderFactory.CreateRsaCryptoServiceProviderFromDerBytes(vetCertificate.GetDerBytes());
                    verified = context.Document.VerifySignature(rsa);
                }
                catch (Exception e)
                {
                    logger.Error(e, "Document signature validation");
                }
            }

            return verified;
        }

        private bool ValidateAuthorizationHeader(RequestXmlValidationContext context)
        {
            var contentBuilder = new System.Text.StringBuilder();
            _ = context.AuthorizationHeaders.TryGetValue(RequestParameters.ClientId, out var clientId, StringComparison.InvariantCultureIgnoreCase);
            _ = context.AuthorizationHeaders.TryGetValue(RequestParameters.Domain, out var domain, StringComparison.InvariantCultureIgnoreCase);
            _ = context.AuthorizationHeaders.TryGetValue(RequestParameters.Nonce, out var nonce, StringComparison.InvariantCultureIgnoreCase);
            _ = context.AuthorizationHeaders.TryGetValue(RequestParameters.Timestamp, out var timestamp, StringComparison.InvariantCultureIgnoreCase);
            _ = context.AuthorizationHeaders.TryGetValue(RequestParameters.Fingerprint, out var fingerprint, StringComparison.InvariantCultureIgnoreCase);
            _ = context.AuthorizationHeaders.TryGetValue(RequestParameters.Signature, out var signature, StringComparison.InvariantCultureIgnoreCase);
            _ = context.AuthorizationHeaders.TryGetValue(RequestParameters.Algorithm, out var algorithm, StringComparison.InvariantCultureIgnoreCase);

            // For keys K1 to K4 with values a to d, this builds K1=a&K2=b&K3=c&K4=d&, and the
            // Replace below strips every & to give K1=aK2=bK3=cK4=d, so an & inside a value is
            // stripped as well; fingerprint, signature and algorithm are not part of the signed
            // content.
            contentBuilder.Append($"{RequestParameters.ClientId}={clientId}&");
            contentBuilder.Append($"{RequestParameters.Domain}={domain}&");
            contentBuilder.Append($"{RequestParameters.Nonce}={nonce}&");
            contentBuilder.Append($"{RequestParameters.Timestamp}={timestamp}&");

            // The signature header holds Base64Url text, decoded here to raw bytes.
            var signatureBytes = WebEncoders.Base64UrlDecode(signature);
            var content = System.Text.Encoding.UTF8.GetBytes(contentBuilder.ToString().Replace("&", string.Empty));
            var verified = false;

            try
            {
                // The fingerprint, signed bytes, decoded signature and algorithm name go to the
                // certificate collection's verifier; exceptions are logged and count as failure.
                verified = context.Certificates.VerifySignatureWithCertificate(fingerprint, content, signatureBytes, algorithm);
            }
            catch (Exception e)
            {
                logger.Error(e, "Signature validation");
            }

            return verified;
        }

        private static TimeSpan AgeOfRequest(RequestXmlValidationContext context)
        {
            // This default also covers a missing Timestamp key.
            var age = TimeSpan.MaxValue;

            if (context.AuthorizationHeaders.TryGetValue(RequestParameters.Timestamp, out var timestampString, StringComparison.InvariantCultureIgnoreCase)
                && long.TryParse(timestampString, out var timestamp))
            {
                // A non-numeric timestamp keeps the maximum age, so the request is rejected as
                // expired. Clock.Now and the converted timestamp must share a time basis, or the
                // age is skewed.
                var created = timestamp.ToDateTimeFromUnixTimeStamp();
                // For example, if Clock.Now is 90 seconds after the converted time, age is
                // 00:01:30, which passes only when Constants.TimestampTolerance is at least that;
                // a timestamp later than Clock.Now gives a negative age.
                age = Clock.Now - created;
            }

            return age;
        }
    }
}
