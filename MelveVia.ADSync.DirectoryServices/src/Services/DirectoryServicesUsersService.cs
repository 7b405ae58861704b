/*
 * Sets a user's password on a directory host. The HostDetails is mapped to a
 * DirectoryServicesHost, the users repository connects to it at the search base, and the update is
 * then made through that connection.
 */
using AutoMapper;
using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Services;
using MelveVia.ADSync.DirectoryServices.Repositories.Api;
using MelveVia.Framework.DirectoryServices.Api.Models;

namespace MelveVia.ADSync.DirectoryServices.Services
{
    internal class DirectoryServicesUsersService : IUsersService
    {
        private readonly IUsersRepository _usersRepository;
        private readonly IMapper _mapper;

        public DirectoryServicesUsersService(IUsersRepository usersRepository, IMapper mapper)
        {
            _usersRepository = usersRepository;
            _mapper = mapper;
        }

        public void UpdateUserPasswordUnicode(HostDetails hostDetails, string searchBase, string distinguishedName, string password)
        {
            // Connect must come first, since the update runs on the connection it opens; the same
            // searchBase goes to both calls.
            _usersRepository.Connect(_mapper.Map<DirectoryServicesHost>(hostDetails), searchBase);
            _usersRepository.UpdateUserPasswordUnicode(searchBase, distinguishedName, password);
        }
    }
}
