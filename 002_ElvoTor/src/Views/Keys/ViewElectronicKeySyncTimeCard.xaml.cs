namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeySyncTimeCard.xaml
    /// </summary>
    public partial class ViewElectronicKeySyncTimeCard : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeySyncTimeCard()
        {
            InitializeComponent();
        }
    }
}
