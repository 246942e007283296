namespace ElvoTor.Views.Persons
{
    /// <summary>
    /// Interaction logic for ViewContextMenuEmployee.xaml
    /// </summary>
    public partial class ViewContextMenuEmployee : CustomControls.Windows.MoveableWindow
    {
        public ViewContextMenuEmployee()
        {
            InitializeComponent();
        }
    }
}
