using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the Cylinder class in demo mode: keeps the cylinders in memory.
    /// They are the services' own objects, so the positions the services move are moved here too.
    /// </summary>
    public class CylindersDemoTransceiver : CylindersTransceiver, ICylindersTransceiver
    {
        private readonly DemoRows<Cylinder, int> mRows = new DemoRows<Cylinder, int>();

        public CylindersDemoTransceiver() : base()
        {

        }

        public ObservableCollection<Cylinder> GetCylindersBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public Cylinder CreateCylinder(Cylinder cylinder)
        {
            return mRows.Save(cylinder);
        }

        public void UpdateCylinder(Cylinder cylinder)
        {
            mRows.Save(cylinder);
        }

        public void DeleteCylindersBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        public void DeleteCylinder(Cylinder cylinder)
        {
            mRows.Delete(cylinder.IDSystem, cylinder.ID);
        }
    }

    // @endcond
}
