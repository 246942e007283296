namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeyValidityCard.xaml
    /// </summary>
    public partial class ViewElectronicKeyValidityCard : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeyValidityCard()
        {
            InitializeComponent();
        }
    }
}
