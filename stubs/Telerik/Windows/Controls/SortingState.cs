// Stand-in for Telerik's grid sorting state (Telerik UI for WPF is served by no registry here).
namespace Telerik.Windows.Controls
{
    /// <summary>
    /// The sort a grid column shows.
    /// </summary>
    public enum SortingState
    {
        None,
        Ascending,
        Descending
    }
}
