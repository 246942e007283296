/*
 * Stands in for the CKey database transceiver in demo mode, keeping keys in an in-memory DemoRows
 * store grouped by system. Create and update both go through Save, and queries and deletion work
 * on one system's rows. Lookup by CLIQ identity is the exception: the ICKeysService found through
 * the ServiceLocator answers it, not this store.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for receiving data from the database for the CKey class in demo mode.
    /// </summary>
    public class CKeysDemoTransceiver : CKeysTransceiver, ICKeysTransceiver
    {
        private readonly DemoRows<CKey, int> mRows = new DemoRows<CKey, int>();

        public CKeysDemoTransceiver() : base()
        {

        }

        public override CKey GetCKeyByCLIQOIdentity(int idSystem, int cliqGroup, int cliqUID)
        {
            return ServiceLocator.Current.GetService<Services.Interfaces.ICKeysService>().GetCKeyByCLIQOIdentity(idSystem, cliqGroup, cliqUID);
        }

        public CKey CreateCKey(CKey cKey)
        {
            return mRows.Save(cKey);
        }

        public void UpdateCKey(CKey cKey)
        {
            mRows.Save(cKey);
        }

        public ObservableCollection<CKey> GetCKeysBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public bool HasCKeysInPossessionByUser(int idUser, int idSystem)
        {
            // True when at least one key of the system has an IDUser equal to the given user.
            return mRows.GetBySystem(idSystem, k => k.IDUser == idUser).Count > 0;
        }

        public void DeleteCKeysBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }
    }

    // @endcond

}
