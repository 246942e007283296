namespace ElvoTor.CustomControls
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Walks the visual tree.
    /// </summary>
    public static class VisualTreeHelperExt
    {
        #region Public Methods
        /// <summary>
        /// The nearest parent of the element that is a T, or null.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = child is Visual ? VisualTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);

            while (parent != null && !(parent is T))
            {
                parent = parent is Visual ? VisualTreeHelper.GetParent(parent) : LogicalTreeHelper.GetParent(parent);
            }

            return parent as T;
        }
        #endregion
    }
}
