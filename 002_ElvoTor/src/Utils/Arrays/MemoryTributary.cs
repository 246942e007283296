using System.IO;

namespace ElvoTor.Utils.Arrays
{
    /// <summary>
    /// In-memory stream that the encrypter writes its output to.
    /// </summary>
    public class MemoryTributary : MemoryStream
    {
    }
}
