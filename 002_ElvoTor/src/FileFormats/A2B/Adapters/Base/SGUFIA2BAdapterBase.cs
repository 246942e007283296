/*
 * Gives every A2B migration adapter the shared SGUFI adapter base plus access to the parameter and
 * view managers, so a subclass needs only a context to be built.
 */
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Adapters;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Managers.Views.Interfaces;
using ElvoTor.Utils.DependencyInjection;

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

        #region Protected properties

        /// <summary>
        /// Each read asks ServiceLocator.Current again and nothing is cached, so the locator must
        /// be set up before an adapter touches these properties.
        /// </summary>
        protected IParameterManager ParameterManager
        {
            get
            {
                return ServiceLocator.Current.GetService<IParameterManager>();
            }
        }

        protected IViewManager ViewManager
        {
            get
            {
                return ServiceLocator.Current.GetService<IViewManager>();
            }
        }

        #endregion
    }
}
