namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuKeyGroup.xaml
    /// </summary>
    public partial class ViewContextMenuKeyGroup : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuKeyGroup()
        {
            InitializeComponent();
        }
    }
}
