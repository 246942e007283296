namespace ElvoTor.CustomControls.Windows
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Base of the program's views: a window the user moves by dragging any free part of it, and
    /// that releases its view model when it closes.
    /// </summary>
    public class MoveableWindow : Window, IMoveableWindow
    {
        #region Constructors
        public MoveableWindow()
        {
            MouseLeftButtonDown += MoveableWindow_MouseLeftButtonDown;
            Closed += (sender, e) => Dispose();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// ID the view manager knows the window by.
        /// </summary>
        public string ViewID { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Releases what the view holds; views release their view model here.
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion

        #region Private Methods
        private void MoveableWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
        #endregion
    }
}
