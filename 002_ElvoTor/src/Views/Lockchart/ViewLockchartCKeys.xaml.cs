namespace ElvoTor.Views.Lockchart
{
    /// <summary>
    /// Interaction logic for ViewLockchartCKeys.xaml
    /// </summary>
    public partial class ViewLockchartCKeys : CustomControls.Windows.MoveableWindow
    {
        public ViewLockchartCKeys()
        {
            InitializeComponent();
        }
    }
}
