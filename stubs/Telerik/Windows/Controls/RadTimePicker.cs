// Stand-in for Telerik's RadTimePicker (Telerik UI for WPF is served by no registry here), built on
// WPF's ComboBox: the times of the day to pick from are its items.
namespace Telerik.Windows.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// A drop-down to pick a time of the day.
    /// </summary>
    public class RadTimePicker : ComboBox
    {
    }
}
