namespace ElvoTor.CustomControls.Windows
{
    using System;

    /// <summary>
    /// A window that the view manager opens, finds by its view ID and closes.
    /// </summary>
    public interface IMoveableWindow : IDisposable
    {
        string ViewID { get; set; }

        void Show();

        bool? ShowDialog();

        void Close();
    }
}
