using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Utils
{
    /// <summary>
    /// Stand-in: how the CLIQ programming device wants a system number completed for a company is
    /// not in the program's source, so the number is passed on as it is.
    /// </summary>
    public class CLIQAPIMKSUtils
    {
        public string CompleteMKS(string mks, CLIQAPIAACompany aaCompany)
        {
            return mks;
        }
    }
}
