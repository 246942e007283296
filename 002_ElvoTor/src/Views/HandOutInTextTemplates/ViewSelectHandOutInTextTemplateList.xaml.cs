namespace ElvoTor.Views.HandOutInTextTemplates
{
    /// <summary>
    /// Interaction logic for ViewSelectHandOutInTextTemplateList.xaml
    /// </summary>
    public partial class ViewSelectHandOutInTextTemplateList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectHandOutInTextTemplateList()
        {
            InitializeComponent();
        }
    }
}
