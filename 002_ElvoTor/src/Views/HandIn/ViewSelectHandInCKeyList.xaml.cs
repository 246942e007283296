namespace ElvoTor.Views.HandIn
{
    /// <summary>
    /// Interaction logic for ViewSelectHandInCKeyList.xaml
    /// </summary>
    public partial class ViewSelectHandInCKeyList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectHandInCKeyList()
        {
            InitializeComponent();
        }
    }
}
