namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewContextMenuController.xaml
    /// </summary>
    public partial class ViewContextMenuController : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuController()
        {
            InitializeComponent();
        }
    }
}
