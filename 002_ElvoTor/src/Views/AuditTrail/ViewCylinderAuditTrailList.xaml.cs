namespace ElvoTor.Views.AuditTrail
{
    /// <summary>
    /// Interaction logic for ViewCylinderAuditTrailList.xaml
    /// </summary>
    public partial class ViewCylinderAuditTrailList : CustomControls.Windows.MoveableWindow
    {
        public ViewCylinderAuditTrailList()
        {
            InitializeComponent();
        }
    }
}
