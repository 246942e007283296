namespace ElvoTor.Views.Columns
{
    /// <summary>
    /// Interaction logic for ViewSelectColumns.xaml
    /// </summary>
    public partial class ViewSelectColumns : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectColumns()
        {
            InitializeComponent();
        }
    }
}
