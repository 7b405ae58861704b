// A stand-in for the Manage cloud, the server that commands this agent: that service can't be had
// here. It serves the public certificates JSON at the options' certUrl on 127.0.0.1, signs and
// encrypts one plain request XML with ManageSigner, POSTs it to the service and prints the HTTP
// status and the decrypted response.
// Usage: dotnet run --project stubs/Manage -- <request.xml> [serviceUrl]
// The options file (sharedSecret, primaryDomain, certUrl) is $MANAGE_OPTIONS_FILE, else
// MelveVia.ADSync/Options/options.xml.
using System.Net;
using System.Text;
using System.Xml.Linq;
using MelveVia.ADSync.Manage.Helpers;
using Stubs.Manage;

if (args.Length == 0)
{
    Console.Error.WriteLine("Usage: Stubs.Manage <request.xml> [serviceUrl]");
    return 2;
}
var options = XElement.Load(Environment.GetEnvironmentVariable("MANAGE_OPTIONS_FILE") ?? "MelveVia.ADSync/Options/options.xml");
string Option(string name) => options.Element(name)!.Value;
var signer = new ManageSigner(Option("sharedSecret"));

using var listener = new HttpListener();
listener.Prefixes.Add(new Uri(Option("certUrl")).GetLeftPart(UriPartial.Authority) + "/");
listener.Start();
_ = Task.Run(async () =>
{
    while (true)
    {
        var context = await listener.GetContextAsync();
        context.Response.ContentType = "application/json";
        await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(signer.CertificatesJson));
        context.Response.Close();
    }
});

using var client = new HttpClient();
using var message = new HttpRequestMessage(HttpMethod.Post, args.Length > 1 ? args[1] : "http://127.0.0.1:5080/")
{
    Content = new StringContent(signer.SignRequest(File.ReadAllText(args[0])), Encoding.UTF8, "application/xml")
};
message.Headers.TryAddWithoutValidation("WWW-Authenticate", signer.AuthorizationHeader(Option("primaryDomain")));
using var response = await client.SendAsync(message);
var content = await response.Content.ReadAsStringAsync();
Console.WriteLine($"HTTP {(int)response.StatusCode} {response.StatusCode}");
Console.WriteLine(response.IsSuccessStatusCode ? XDocument.Parse(XmlSerializerHelper.Serialize(signer.DecryptResponse(content))) : content);
return response.IsSuccessStatusCode ? 0 : 1;
