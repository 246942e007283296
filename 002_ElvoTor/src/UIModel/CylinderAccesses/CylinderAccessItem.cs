/*
 * Builds a row for the list of cylinders a key opens: the constructor copies the needed values
 * from a Cylinder once and adds the CylinderSide, and the item keeps no reference to the Cylinder
 * afterwards.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Cylinders;

namespace ElvoTor.UIModel.CylinderAccesses
{
    /// <summary>
    /// One cylinder that a key opens, with the side it opens.
    /// </summary>
    public class CylinderAccessItem
    {
        public CylinderAccessItem(Cylinder cylinder, CylinderSide side)
        {
            // A null cylinder throws here, because its members are read without a check.
            IDCylinder = cylinder.ID;
            Name = cylinder.Name;
            SecondName = cylinder.SecondName;
            Marking = cylinder.Marking;
            AltMarking = cylinder.AltMarking;
            Status = cylinder.Status;
            Type = cylinder.Type;
            Side = side;
        }

        public int IDCylinder { get; set; }

        public string Name { get; set; }

        public string SecondName { get; set; }

        public string Marking { get; set; }

        public string AltMarking { get; set; }

        public CylinderStatus Status { get; set; }

        public CylinderType Type { get; set; }

        public CylinderSide Side { get; set; }
    }
}
