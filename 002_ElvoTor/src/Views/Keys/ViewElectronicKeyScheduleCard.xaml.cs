namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewElectronicKeyScheduleCard.xaml
    /// </summary>
    public partial class ViewElectronicKeyScheduleCard : CustomControls.Windows.MoveableWindow
    {
        public ViewElectronicKeyScheduleCard()
        {
            InitializeComponent();
        }
    }
}
