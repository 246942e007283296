using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the CylinderGroup class in demo mode: keeps the cylinder groups in
    /// memory. They are the services' own objects, so the positions the services move are moved
    /// here too.
    /// </summary>
    public class CylinderGroupsDemoTransceiver : CylinderGroupsTransceiver, ICylinderGroupsTransceiver
    {
        private readonly DemoRows<CylinderGroup, int> mRows = new DemoRows<CylinderGroup, int>();

        public CylinderGroupsDemoTransceiver() : base()
        {

        }

        public ObservableCollection<CylinderGroup> GetCylinderGroupsBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public CylinderGroup CreateCylinderGroup(CylinderGroup cylinderGroup)
        {
            return mRows.Save(cylinderGroup);
        }

        public void UpdateCylinderGroup(CylinderGroup cylinderGroup)
        {
            mRows.Save(cylinderGroup);
        }

        public void DeleteCylinderGroupsBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        public void DeleteCylinderGroup(CylinderGroup cylinderGroup)
        {
            mRows.Delete(cylinderGroup.IDSystem, cylinderGroup.ID);
        }
    }

    // @endcond
}
