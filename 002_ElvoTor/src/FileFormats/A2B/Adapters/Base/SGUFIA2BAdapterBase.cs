using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Adapters;

namespace ElvoTor.FileFormats.A2B.Adapters.Base
{
    /// <summary>
    /// Base of the adapters that save one kind of section of an A2B migration file.
    /// </summary>
    public abstract class SGUFIA2BAdapterBase : SGUFIAdapterBase
    {
        protected SGUFIA2BAdapterBase(SGUFIAdapterContext context) : base(context)
        {
        }
    }
}
