using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Adapters;

namespace ElvoTor.FileFormats.ELS.Adapters.Base
{
    /// <summary>
    /// Base of the adapters that save one kind of section of an ELS file.
    /// </summary>
    public abstract class SGUFIELSAdapterBase : SGUFIAdapterBase
    {
        protected SGUFIELSAdapterBase(SGUFIAdapterContext context) : base(context)
        {
        }

        /// <summary>
        /// Programming mode of a cylinder side as the file gives it.
        /// </summary>
        protected CLIQAPIProgrammingMode GetProgrammingMode(short programmingMode)
        {
            switch (programmingMode)
            {
                case 0:
                    return CLIQAPIProgrammingMode.None;
                case 1:
                    return CLIQAPIProgrammingMode.NonProgrammed;
                case 2:
                    return CLIQAPIProgrammingMode.Functional;
                default:
                    return CLIQAPIProgrammingMode.Unknown;
            }
        }
    }
}
