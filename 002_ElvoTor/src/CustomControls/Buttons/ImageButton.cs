using System.Windows.Controls;

namespace ElvoTor.CustomControls.Buttons
{
    /// <summary>
    /// This class implements the buttons of the program's screens that show an image.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
