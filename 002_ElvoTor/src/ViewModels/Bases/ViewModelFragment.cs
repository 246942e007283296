namespace ElvoTor.ViewModels.Bases
{
    using ElvoTor.Managers.Fragments.Interfaces;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Base of the view models of the main window's fragments.
    /// </summary>
    public class ViewModelFragment : ViewModelBase
    {
        #region Private Fields
        private IFragmentManager fragmentManager;
        #endregion

        #region Protected Properties
        /// <summary>
        /// The slots where the windows show their fragments.
        /// </summary>
        protected IFragmentManager FragmentManager
        {
            get
            {
                return fragmentManager ?? (fragmentManager = ServiceLocator.Current.GetService<IFragmentManager>());
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Reloads the fragment's data.
        /// </summary>
        public virtual void Refresh()
        {
        }

        /// <summary>
        /// Called when the fragment is shown again.
        /// </summary>
        public virtual void Activated()
        {
        }

        /// <summary>
        /// Whether the fragment may be left for another one.
        /// </summary>
        public virtual bool TransitionAllowed()
        {
            return true;
        }
        #endregion
    }
}
