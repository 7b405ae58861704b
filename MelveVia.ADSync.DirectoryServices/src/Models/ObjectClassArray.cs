using System.Collections.Generic;

namespace MelveVia.ADSync.DirectoryServices.Models
{
    /// <summary>
    /// The objectClass values of one entry, mapped to the kind of directory item they describe.
    /// </summary>
    public class ObjectClassArray : List<string>
    {
    }
}
