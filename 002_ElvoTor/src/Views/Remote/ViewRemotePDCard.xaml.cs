namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewRemotePDCard.xaml
    /// </summary>
    public partial class ViewRemotePDCard : CustomControls.Windows.MoveableWindow
    {
        public ViewRemotePDCard()
        {
            InitializeComponent();
        }
    }
}
