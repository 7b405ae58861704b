using System;
using System.Linq;
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.DirectoryServices.Extensions;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.ADSync.Util.Extensions;
using MelveVia.Framework.DirectoryServices.Api.Models;

namespace MelveVia.ADSync.DirectoryServices.Services
{
    internal class VelocityLdapService : IVelocityLdapService
    {
        // sAMAccountName holds at most 20 characters.
        private const int MaxLength = 20;
        private const int DefaultMaxIndex = 9;

        private readonly ILookupRepository _lookupRepository;
        private readonly IMapper _mapper;
        private DomainDetails _domain;

        public VelocityLdapService(ILookupRepository lookupRepository, IMapper mapper)
        {
            _lookupRepository = lookupRepository;
            _mapper = mapper;
        }

        public void SetDomain(DomainDetails domain) => _domain = domain;

        public void Connect(HostDetails server, string searchBase) =>
            _lookupRepository.Connect(_mapper.Map<DirectoryServicesHost>(server), searchBase);

        /// <summary>
        /// The first letter of the first name and up to 7 of the surname; a result under 4
        /// characters takes more from the whole name, up to 8. For example "Jane Doe" gives JDoe.
        /// </summary>
        public string GenerateAccountNameUsingShortName(string @base, string username, string distinguishedName)
        {
            var words = username.Split(new[] { ' ', '.' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.RemoveAdNotSupportedCharacters()).ToArray();
            var name = (words.Length > 1 ? words[0][..1] : string.Empty) + Cut(words.Last(), 7);

            if (name.Length < 4)
            {
                name = Cut(name + string.Concat(words), 8);
            }

            return MakeUnique(@base, distinguishedName, DefaultMaxIndex, _ => name);
        }

        public string GenerateAccountNameUsingTruncate(string @base, string username, string distinguishedName, string delimiter = null, int maxIndex = DefaultMaxIndex) =>
            MakeUnique(@base, distinguishedName, maxIndex, length => delimiter == null
                ? Cut(username.RemoveAdNotSupportedCharacters(), length)
                : username.TruncateUsernameToLengthUsingSegments(length, delimiter));

        /// <summary>
        /// The name itself when no other entry holds it as sAMAccountName, else the name cut to
        /// leave room for a suffix of 1 up to maxIndex, the first one free.
        /// </summary>
        private string MakeUnique(string @base, string distinguishedName, int maxIndex, Func<int, string> nameOfLength)
        {
            Connect(_domain.GetHostDetails().First(), @base);

            for (var index = 0; index <= maxIndex; index++)
            {
                var suffix = index == 0 ? string.Empty : index.ToString();
                var name = nameOfLength(MaxLength - suffix.Length) + suffix;

                if (_lookupRepository.LookupMany(@base, Constants.AccountName, X500Naming.DistinguishedName, name)
                    .All(x => string.Equals(x[X500Naming.DistinguishedName].FirstOrDefault(), distinguishedName, StringComparison.OrdinalIgnoreCase)))
                {
                    return name;
                }
            }

            throw new InvalidOperationException($"Every account name up to index {maxIndex} is taken for {distinguishedName}.");
        }

        private static string Cut(string value, int length) => value.Length > length ? value[..length] : value;
    }
}
