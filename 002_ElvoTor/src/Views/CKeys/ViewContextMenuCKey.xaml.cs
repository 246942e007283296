namespace ElvoTor.Views.CKeys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuCKey.xaml
    /// </summary>
    public partial class ViewContextMenuCKey : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuCKey()
        {
            InitializeComponent();
        }
    }
}
