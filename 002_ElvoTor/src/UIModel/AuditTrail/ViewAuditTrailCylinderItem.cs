using System;

namespace ElvoTor.UIModel.AuditTrail
{
    /// <summary>
    /// One row of the audit trail list of a cylinder, as shown, printed and exported.
    /// </summary>
    public class ViewAuditTrailCylinderItem
    {
        public string ElementName { get; set; }

        public string ElementMarking { get; set; }

        public string ElementType { get; set; }

        public string KeyHolderName { get; set; }

        public DateTime Date { get; set; }

        public string ClearCommand { get; set; }

        public string CommandResult { get; set; }
    }
}
