namespace ElvoTor.Views.Firmware
{
    /// <summary>
    /// Interaction logic for ViewUpgradeFirmwareSessionDetailsCard.xaml
    /// </summary>
    public partial class ViewUpgradeFirmwareSessionDetailsCard : CustomControls.Windows.MoveableWindow
    {
        public ViewUpgradeFirmwareSessionDetailsCard()
        {
            InitializeComponent();
        }
    }
}
