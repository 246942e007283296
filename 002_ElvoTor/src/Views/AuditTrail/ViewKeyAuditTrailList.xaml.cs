namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewKeyAuditTrailList.xaml
    /// </summary>
    public partial class ViewKeyAuditTrailList : CustomControls.Windows.MoveableWindow
    {
        public ViewKeyAuditTrailList()
        {
            InitializeComponent();
        }
    }
}
