namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewContextMenuKeyLine.xaml
    /// </summary>
    public partial class ViewContextMenuKeyLine : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuKeyLine()
        {
            InitializeComponent();
        }
    }
}
