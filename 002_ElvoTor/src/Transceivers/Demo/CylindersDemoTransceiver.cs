using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the Cylinder class in demo mode: keeps the cylinders in memory.
    /// They are the services' own objects, so the positions the services move are moved here too.
    /// A cylinder deleted takes its jobs with it, and the cylinder jobs service loads them again.
    /// A cylinder side without a BRISANIA group gets its CLIQ group, as the jobs address the lock
    /// by its BRISANIA group.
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
            return mRows.Save(WithBRISANIAGroup(cylinder));
        }

        public void UpdateCylinder(Cylinder cylinder)
        {
            mRows.Save(WithBRISANIAGroup(cylinder));
        }

        public void DeleteCylindersBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        public void DeleteCylinder(Cylinder cylinder)
        {
            mRows.Delete(cylinder.IDSystem, cylinder.ID);

            IJobsTransceiver jobsTransceiver = ServiceLocator.Current.GetService<IJobsTransceiver>();

            foreach (Job job in jobsTransceiver.GetCylinderJobsBySystem(cylinder.IDSystem).Where(j => j.IDElement == cylinder.ID))
            {
                jobsTransceiver.DeleteJob(job);
            }

            ServiceLocator.Current.GetService<ICylinderJobsService>().Reset(cylinder.IDSystem);
        }

        private static Cylinder WithBRISANIAGroup(Cylinder cylinder)
        {
            if (cylinder.BRISANIAGroupA == 0)
            {
                cylinder.BRISANIAGroupA = cylinder.CLIQGroupA;
            }

            if (cylinder.BRISANIAGroupB == 0)
            {
                cylinder.BRISANIAGroupB = cylinder.CLIQGroupB;
            }

            return cylinder;
        }
    }

    // @endcond
}
