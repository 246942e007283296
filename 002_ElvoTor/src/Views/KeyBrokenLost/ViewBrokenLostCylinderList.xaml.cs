namespace ElvoTor.Views.KeyBrokenLost
{
    /// <summary>
    /// Interaction logic for ViewBrokenLostCylinderList.xaml
    /// </summary>
    public partial class ViewBrokenLostCylinderList : CustomControls.Windows.MoveableWindow
    {
        public ViewBrokenLostCylinderList()
        {
            InitializeComponent();
        }
    }
}
