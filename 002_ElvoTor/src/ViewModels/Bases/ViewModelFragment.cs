namespace ElvoTor.ViewModels.Bases
{
    /// <summary>
    /// Base of the view models of the main window's fragments.
    /// </summary>
    public class ViewModelFragment : ViewModelBase
    {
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
