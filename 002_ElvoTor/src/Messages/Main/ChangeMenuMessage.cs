using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Main
{
    /// <summary>
    /// Asks the main window to show the menu of the given caption.
    /// </summary>
    public class ChangeMenuMessage : MessageBase
    {
        public ChangeMenuMessage(string menu)
        {
            Menu = menu;
        }

        public string Menu { get; private set; }
    }
}
