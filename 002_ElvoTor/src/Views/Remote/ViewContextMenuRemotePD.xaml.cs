namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewContextMenuRemotePD.xaml
    /// </summary>
    public partial class ViewContextMenuRemotePD : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuRemotePD()
        {
            InitializeComponent();
        }
    }
}
