namespace ElvoTor.Views.Persons
{
    /// <summary>
    /// Interaction logic for ViewContextMenuVisitor.xaml
    /// </summary>
    public partial class ViewContextMenuVisitor : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuVisitor()
        {
            InitializeComponent();
        }
    }
}
