using ElvoTor.Types.Cylinders;

namespace ElvoTor.UIModel.PersonKeyCylinder
{
    /// <summary>
    /// One cylinder side that the keys of a person open, as listed in the person's key report.
    /// </summary>
    public class PersonCylinderItem
    {
        public int IDCylinder { get; set; }

        public string CylinderName { get; set; }

        public string CylinderSecondName { get; set; }

        public string CylinderMarking { get; set; }

        public string CylinderAltMarking { get; set; }

        public CylinderSide CylinderSide { get; set; }

        public CylinderStatus CylinderStatus { get; set; }

        public CylinderType CylinderType { get; set; }
    }
}
