namespace ElvoTor.Views.CKeys
{
    /// <summary>
    /// Interaction logic for ViewCKeyCard.xaml
    /// </summary>
    public partial class ViewCKeyCard : CustomControls.Windows.MoveableWindow
    {
        public ViewCKeyCard()
        {
            InitializeComponent();
        }
    }
}
