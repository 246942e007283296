namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewKeyLineCard.xaml
    /// </summary>
    public partial class ViewKeyLineCard : CustomControls.Windows.MoveableWindow
    {
        public ViewKeyLineCard()
        {
            InitializeComponent();
        }
    }
}
