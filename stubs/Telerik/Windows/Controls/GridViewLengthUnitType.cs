// Stand-in for Telerik's grid column length unit (Telerik UI for WPF is served by no registry here).
namespace Telerik.Windows.Controls
{
    /// <summary>
    /// How a grid column length is measured; maps one to one on WPF's DataGridLengthUnitType.
    /// </summary>
    public enum GridViewLengthUnitType
    {
        Auto,
        Pixel,
        SizeToCells,
        SizeToHeader,
        Star
    }
}
