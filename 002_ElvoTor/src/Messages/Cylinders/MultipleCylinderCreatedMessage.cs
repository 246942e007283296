using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.Managers.Messages.DataModel;

namespace ElvoTor.Messages.Cylinders
{
    /// <summary>
    /// Sent when several cylinders have been created at once. The sender fills the list.
    /// </summary>
    public class MultipleCylinderCreatedMessage : MessageBase
    {
        public MultipleCylinderCreatedMessage()
        {
            Cylinders = new List<Cylinder>();
        }

        public List<Cylinder> Cylinders { get; private set; }
    }
}
