using System;

namespace ElvoTor.UIModel.AuditTrail
{
    /// <summary>
    /// One row of an audit trail list, as shown, printed and exported.
    /// </summary>
    public abstract class ViewAuditTrailItem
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
