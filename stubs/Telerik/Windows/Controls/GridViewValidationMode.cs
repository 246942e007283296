// Stand-in for Telerik's grid column validation mode (Telerik UI for WPF is served by no registry here).
namespace Telerik.Windows.Controls
{
    /// <summary>
    /// When a column's binding validates the edited value.
    /// </summary>
    public enum GridViewValidationMode
    {
        Default,
        InViewMode,
        InEditMode,
        None
    }
}
