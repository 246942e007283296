namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeyRevalidationSettings.xaml
    /// </summary>
    public partial class ViewElectronicKeyRevalidationSettings : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeyRevalidationSettings()
        {
            InitializeComponent();
        }
    }
}
