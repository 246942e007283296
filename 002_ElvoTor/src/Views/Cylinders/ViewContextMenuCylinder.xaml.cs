namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewContextMenuCylinder.xaml
    /// </summary>
    public partial class ViewContextMenuCylinder : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuCylinder()
        {
            InitializeComponent();
        }
    }
}
