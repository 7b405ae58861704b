using MelveVia.ADSync.Api.Models;
using MelveVia.ADSync.Api.Models.AccountName;

namespace MelveVia.ADSync.DirectoryServices.Models.MappingContexts
{
    /// <summary>
    /// The name a template gave for an entry; the generic form picks the generation rule's
    /// converter.
    /// </summary>
    public abstract class AccountNameMappingContext
    {
        public FilterBase Filter { get; set; }
        public string DistinguishedName { get; set; }
        public string Username { get; set; }
    }

    public class AccountNameMappingContext<TGeneration> : AccountNameMappingContext where TGeneration : AccountNameGenerationBase
    {
    }
}
