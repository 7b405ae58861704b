// A stand-in for the Manage cloud, the server that commands this agent: that service can't be had
// here. This part holds its key, builds the public certificates JSON the agent fetches from
// certUrl, encrypts and signs a request and decrypts a response, with the agent's own helpers.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.Json;
using System.Xml;
using MelveVia.ADSync.Manage;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Helpers;
using MelveVia.ADSync.Manage.Models;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.ADSync.Manage.Models.Validation;
using MelveVia.ADSync.Manage.Values;
using Microsoft.AspNetCore.WebUtilities;

namespace Stubs.Manage;

/// <summary>
/// One RSA key, made at start, signs both the header parameters and the document.
/// </summary>
public sealed class ManageSigner
{
    /// <summary>The certificate entry named in the header's Fingerprint.</summary>
    public const string Fingerprint = "ManageStandIn";

    private readonly RSA _key = RSA.Create(2048);
    private readonly string _sharedSecret;

    public ManageSigner(string sharedSecret)
    {
        _sharedSecret = sharedSecret;
        var now = DateTimeOffset.UtcNow;
        var certificate = new CertificateRequest($"CN={Fingerprint}", _key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(now.AddDays(-1), now.AddYears(1));
        // The VetAdSync entry carries the bare SubjectPublicKeyInfo under CERTIFICATE armour, the
        // Fingerprint entry a real X.509 certificate; the JSON key is the agent's "certficateName".
        CertificatesJson = JsonSerializer.Serialize(new[]
        {
            new PublicCertificate { CertificateName = Constants.PublicKeyCertificateName.VetAdSync, X509CertificateInPemFormat = PemEncoding.WriteString("CERTIFICATE", _key.ExportSubjectPublicKeyInfo()) },
            new PublicCertificate { CertificateName = Fingerprint, X509CertificateInPemFormat = PemEncoding.WriteString("CERTIFICATE", certificate.RawData) }
        });
    }

    /// <summary>What certUrl answers.</summary>
    public string CertificatesJson { get; }

    /// <summary>
    /// Encrypts the [Encryptable] fields of a plain request (userPassword values twice, as the
    /// agent decrypts them twice), adds the VetServiceAPI_ADsync_Request element and signs the
    /// whole document with an enveloped signature.
    /// </summary>
    public string SignRequest(string plainXml)
    {
        // An action type the agent doesn't know can't pass the serializer: it goes through as Test
        // and is written back before signing, so the agent gets it as the request wrote it.
        var plain = new XmlDocument();
        plain.LoadXml(plainXml);
        var unknown = new Dictionary<int, string>();
        foreach (var (action, i) in plain.SelectNodes("/request/actions/action")!.Cast<XmlElement>().Select((a, i) => (a, i)))
        {
            if (action.HasAttribute("type") && !Enum.IsDefined(typeof(ManageActionType), action.GetAttribute("type")))
            {
                unknown[i] = action.GetAttribute("type");
                action.SetAttribute("type", nameof(ManageActionType.Test));
            }
        }
        var request = XmlSerializerHelper.Deserialize<ManageRequest>(plain.OuterXml);
        foreach (var password in request.Actions.SelectMany(a => a.User?.Passwords ?? []).Where(p => p.Type == Constants.USER_PASSWORD))
        {
            password.Value = password.Value.EncryptAes(_sharedSecret);
        }
        EncryptionHelper.EncryptObject(request, _sharedSecret);
        request.Encrypted = true;

        var document = new XmlDocument();
        document.LoadXml(XmlSerializerHelper.Serialize(request));
        document.DocumentElement!.PrependChild(document.CreateElement("VetServiceAPI_ADsync_Request"));
        foreach (var (i, type) in unknown)
        {
            ((XmlElement)document.SelectNodes("/request/actions/action")![i]!).SetAttribute("type", type);
        }

        var signedXml = new SignedXml(document) { SigningKey = _key };
        var reference = new Reference(string.Empty);
        reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
        signedXml.AddReference(reference);
        signedXml.ComputeSignature();
        document.DocumentElement.AppendChild(document.ImportNode(signedXml.GetXml(), true));
        return document.OuterXml;
    }

    /// <summary>
    /// The WWW-Authenticate value: a 6-letter scheme, the parameters, and a signature over
    /// ClientId, Domain, Nonce and Timestamp written as name=value one after another.
    /// </summary>
    public string AuthorizationHeader(string domain, DateTimeOffset? at = null, string clientId = "manage")
    {
        var nonce = Guid.NewGuid().ToString("N");
        var timestamp = (at ?? DateTimeOffset.UtcNow).ToUnixTimeSeconds();
        var signed = $"{RequestParameters.ClientId}={clientId}{RequestParameters.Domain}={domain}{RequestParameters.Nonce}={nonce}{RequestParameters.Timestamp}={timestamp}";
        var signature = WebEncoders.Base64UrlEncode(_key.SignData(Encoding.UTF8.GetBytes(signed), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        return $"Manage {RequestParameters.ClientId}={clientId}, {RequestParameters.Domain}={domain}, {RequestParameters.Nonce}={nonce}, " +
               $"{RequestParameters.Timestamp}={timestamp}, {RequestParameters.Fingerprint}={Fingerprint}, " +
               $"{RequestParameters.Signature}={signature}, {RequestParameters.Algorithm}={Constants.SIGNATURE_ALGORITHM}";
    }

    /// <summary>The response with its [Encryptable] fields decrypted.</summary>
    public ManageResponse DecryptResponse(string xml)
    {
        var response = XmlSerializerHelper.Deserialize<ManageResponse>(xml);
        EncryptionHelper.DecryptObject(response, _sharedSecret);
        return response;
    }
}
