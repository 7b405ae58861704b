/*
 * Derives the Password for a user ManageAction, choosing its form by the configured PasswordType.
 * In CLEARTEXT mode it yields a {SHA}-prefixed SHA-1 value, taking a ready SHA-1 entry first and
 * otherwise hashing the decrypted user password. In any other mode it yields the AES-decrypted
 * password as Unicode.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Values;
using MelveVia.ADSync.Manage.Extensions;
using MelveVia.ADSync.Manage.Models.Manage;
using MelveVia.Framework.Extensions;
using Microsoft.Extensions.Options;
using Serilog;
using System.Security.Cryptography;
using System.Text;

namespace MelveVia.ADSync.Manage.Converters
{
    internal class ManageActionToPasswordConverter : ITypeConverter<ManageAction, Password>
    {
        private readonly IOptions<MonitorOptions> _options;
        private readonly ILogger _logger;

        public ManageActionToPasswordConverter(IOptions<MonitorOptions> options, ILogger logger)
        {
            _options = options;
            _logger = logger;
        }

        public Password Convert(ManageAction source, Password destination, ResolutionContext context)
        {
            var result = destination ?? new Password();
            // A missing PasswordType falls to false here and so selects the Unicode branch, and
            // the comparison ignores case.
            if (_options.Value.PasswordType?.Equals("CLEARTEXT", System.StringComparison.InvariantCultureIgnoreCase) ?? false)
            {
                // User is dereferenced without a check, so an action with a null User throws here.
                if (source.User!.Passwords!.TryGetFirst(sv => sv.Type == Constants.SHA1, out var pwd))
                {
                    result.Type = PasswordType.Sha1;
                    result.Value = "{SHA}" + pwd.Value;
                }
                else
                {
                    if (source.User!.Passwords!.TryGetFirst(sv => sv.Type == Constants.USER_PASSWORD, out var userPassword))
                    {
                        _logger.Verbose("Password found");
                        var decAES = userPassword.Value.DecryptAes(_options.Value.Manage.SharedSecret!);

                        var SHA = new SHA1Managed();
                        // The hash covers the UTF-8 bytes of the decrypted text. SHA-1 gives 20
                        // bytes, which Base64 turns into a 28-character string after the {SHA}
                        // prefix.
                        var hashSHA = SHA.ComputeHash(Encoding.UTF8.GetBytes(decAES!));

                        var pwdString = System.Convert.ToBase64String(hashSHA);
                        result.Type = PasswordType.Sha1;
                        result.Value = "{SHA}" + pwdString;
                    }
                    else
                    {
                        _logger.Verbose("Password not in the message");
                    }

                }
            }
            else
            {
                if (source.User!.Passwords!.TryGetFirst(sv => sv.Type == Constants.USER_PASSWORD, out var pwd))
                {
                    var decAES = pwd.Value.DecryptAes(_options.Value.Manage.SharedSecret!);
                    result.Type = PasswordType.Unicode;
                    result.Value = decAES;
                }
                else
                {
                    // With no matching entry the result is returned unchanged, so Type and Value
                    // keep whatever they already held.
                    _logger.Verbose("Password not in the message");
                }
            }


            return result;
        }
    }
}
