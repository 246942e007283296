// Stand-in for Telerik's RadComboBox (Telerik UI for WPF is served by no registry here), built on
// WPF's ComboBox.
namespace Telerik.Windows.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// A drop-down list.
    /// </summary>
    public class RadComboBox : ComboBox
    {
    }
}
