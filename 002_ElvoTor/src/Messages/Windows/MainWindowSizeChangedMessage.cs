using System.Windows;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Windows
{
    /// <summary>
    /// Sent when the size of a window has changed.
    /// </summary>
    public class MainWindowSizeChangedMessage : MessageBase
    {
        public MainWindowSizeChangedMessage(Window window, Size size)
        {
            Window = window;
            Size = size;
        }

        public Window Window { get; private set; }
        public Size Size { get; private set; }
    }
}
