namespace ElvoTor.Views.Cylinders
{
    /// <summary>
    /// Interaction logic for ViewContextMenuCylinderGroup.xaml
    /// </summary>
    public partial class ViewContextMenuCylinderGroup : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuCylinderGroup()
        {
            InitializeComponent();
        }
    }
}
