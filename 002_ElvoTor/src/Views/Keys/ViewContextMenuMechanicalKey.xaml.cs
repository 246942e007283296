namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuMechanicalKey.xaml
    /// </summary>
    public partial class ViewContextMenuMechanicalKey : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuMechanicalKey()
        {
            InitializeComponent();
        }
    }
}
