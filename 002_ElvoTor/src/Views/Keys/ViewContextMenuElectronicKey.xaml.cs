namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuElectronicKey.xaml
    /// </summary>
    public partial class ViewContextMenuElectronicKey : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuElectronicKey()
        {
            InitializeComponent();
        }
    }
}
