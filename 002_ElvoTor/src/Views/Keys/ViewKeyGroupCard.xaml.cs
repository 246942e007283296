namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewKeyGroupCard.xaml
    /// </summary>
    public partial class ViewKeyGroupCard : CustomControls.Windows.MoveableWindow
    {
        public ViewKeyGroupCard()
        {
            InitializeComponent();
        }
    }
}
