namespace ElvoTor.Views.Firmware
{
    /// <summary>
    /// Interaction logic for ViewUpgradeFirmwareSessionsCard.xaml
    /// </summary>
    public partial class ViewUpgradeFirmwareSessionsCard : CustomControls.Windows.MoveableWindow
    {
        public ViewUpgradeFirmwareSessionsCard()
        {
            InitializeComponent();
        }
    }
}
