namespace ElvoTor.Views.Keys
{
    /// <summary>
    /// Interaction logic for ViewMechanicalKeyCard.xaml
    /// </summary>
    public partial class ViewMechanicalKeyCard : CustomControls.Windows.MoveableWindow
    {
        public ViewMechanicalKeyCard()
        {
            InitializeComponent();
        }
    }
}
