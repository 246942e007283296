namespace ElvoTor.Views.Remote
{
    /// <summary>
    /// Interaction logic for ViewControllerCard.xaml
    /// </summary>
    public partial class ViewControllerCard : CustomControls.Windows.MoveableWindow
    {
        public ViewControllerCard()
        {
            InitializeComponent();
        }
    }
}
