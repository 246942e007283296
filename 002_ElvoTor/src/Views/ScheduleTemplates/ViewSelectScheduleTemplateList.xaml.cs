namespace ElvoTor.Views.ScheduleTemplates
{
    /// <summary>
    /// Interaction logic for ViewSelectScheduleTemplateList.xaml
    /// </summary>
    public partial class ViewSelectScheduleTemplateList : CustomControls.Windows.MoveableWindow
    {
        public ViewSelectScheduleTemplateList()
        {
            InitializeComponent();
        }
    }
}
