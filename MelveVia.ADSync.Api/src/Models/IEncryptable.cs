/*
 * Marks a model that carries a flag for whether it is encrypted.
 */
namespace MelveVia.ADSync.Api.Models
{
    public interface IEncryptable
    {
        bool Encrypted { get; set; }
    }
}
