namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeyCard.xaml
    /// </summary>
    public partial class ViewElectronicKeyCard : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeyCard()
        {
            InitializeComponent();
        }
    }
}
