namespace ElvoTor.Views.Events
{
    /// <summary>
    /// Interaction logic for ViewEventLogs.xaml
    /// </summary>
    public partial class ViewEventLogs : CustomControls.Windows.MoveableWindow
    {
        public ViewEventLogs()
        {
            InitializeComponent();
        }
    }
}
