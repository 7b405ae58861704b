/*
 * Declares an asynchronous source of public certificates, returned as a sequence wrapped in a
 * ValueTask.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MelveVia.ADSync.Manage.Models;

namespace MelveVia.ADSync.Manage.Services
{
    public interface ICertificateService
    {
        ValueTask<IEnumerable<PublicCertificate>> GetPublicCertsAsync();
    }
}
