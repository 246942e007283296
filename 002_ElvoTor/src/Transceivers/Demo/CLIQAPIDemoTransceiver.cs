/*
 * Holds each system's CLIQ API secrets in memory for demo mode, in six separate collections.
 * System and software information allow one entry per system and are overwritten on create. Groups
 * are replaced when system, FCode and group number repeat. System keys, crypto keys and random
 * modifiers are appended without any duplicate check. Lookups return the default value or null
 * when nothing matches. DeleteSystem is the one call that clears a system from all six
 * collections, so anything added to this class needs removing there as well.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Utils.Security;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the CLIQ API's data in demo mode: keeps the secrets of each
    /// system (its system and software information, groups, system keys, crypto keys and random
    /// modifiers) in memory.
    /// </summary>
    public class CLIQAPIDemoTransceiver : CLIQAPITransceiver, ICLIQAPITransceiver
    {
        /// <summary>
        /// One entry per system ID; the indexer in CreateSystemInformation overwrites an earlier
        /// entry rather than throwing as Add would.
        /// </summary>
        private readonly Dictionary<int, CLIQAPISystemInformation> mSystems = new Dictionary<int, CLIQAPISystemInformation>();
        private readonly Dictionary<int, CLIQAPISoftwareInformation> mSoftware = new Dictionary<int, CLIQAPISoftwareInformation>();
        /// <summary>
        /// Groups stay unique per system, FCode and group number only because CreateGroup removes a
        /// match before adding.
        /// </summary>
        private readonly List<CLIQAPIGroupInformation> mGroups = new List<CLIQAPIGroupInformation>();
        /// <summary>
        /// Appended without a duplicate check, so creating the same system key twice leaves two
        /// rows in GetSystemKeysBySystem.
        /// </summary>
        private readonly List<CLIQAPISystemKeyInformationExtended> mSystemKeys = new List<CLIQAPISystemKeyInformationExtended>();
        /// <summary>
        /// The pair's Key is the system ID, because the info object is built without one; queries
        /// filter on that Key. The random modifiers below use the same layout.
        /// </summary>
        private readonly List<KeyValuePair<int, CLIQAPICryptoKeyInformation>> mCryptoKeys = new List<KeyValuePair<int, CLIQAPICryptoKeyInformation>>();
        private readonly List<KeyValuePair<int, CLIQAPIRandomModifierInformation>> mRandomModifiers = new List<KeyValuePair<int, CLIQAPIRandomModifierInformation>>();

        public CLIQAPIDemoTransceiver() : base()
        {

        }

        public void CreateSystemInformation(int idSystem, CLIQAPIAACompany aaCompany, string mks, CLIQAPISystemType systemType, ProtectedBytes kdm, ProtectedBytes kdes)
        {
            mSystems[idSystem] = new CLIQAPISystemInformation() { IDSystem = idSystem, AACompany = aaCompany, MKS = mks, SystemType = systemType, Kdm = kdm, Kdes = kdes };
        }

        public CLIQAPISystemInformation GetSystemInformation(int idSystem)
        {
            // For an unknown ID, TryGetValue leaves the out value at its default and that is
            // returned, with no exception.
            mSystems.TryGetValue(idSystem, out CLIQAPISystemInformation system);
            return system;
        }

        public void DeleteSystem(int idSystem)
        {
            // Clears the system from every collection; Remove and RemoveAll do nothing when
            // nothing matches, so deleting an unknown system changes nothing.
            mSystems.Remove(idSystem);
            mSoftware.Remove(idSystem);
            mGroups.RemoveAll(g => g.IDSystem == idSystem);
            mSystemKeys.RemoveAll(k => k.IDSystem == idSystem);
            mCryptoKeys.RemoveAll(k => k.Key == idSystem);
            mRandomModifiers.RemoveAll(m => m.Key == idSystem);
        }

        public void CreateSoftwareInformation(int idSystem, CLIQAPIAACompany aaCompany, CLIQAPIFCode swFCode, ProtectedBytes kpwd)
        {
            mSoftware[idSystem] = new CLIQAPISoftwareInformation() { IDSystem = idSystem, AACompany = aaCompany, SwFCode = swFCode, KPWD = kpwd };
        }

        public CLIQAPISoftwareInformation GetSoftwareInformation(int idSystem)
        {
            mSoftware.TryGetValue(idSystem, out CLIQAPISoftwareInformation software);
            return software;
        }

        public void CreateGroup(int idSystem, CLIQAPIFCode fCode, int group, ProtectedBytes sid, ProtectedBytes kgr)
        {
            // Removing the old match first makes a repeated create replace the SID and KGR.
            // Without it, FirstOrDefault in GetGroup would keep returning the older row.
            mGroups.RemoveAll(g => g.IDSystem == idSystem && g.FCode == fCode && g.Group == group);
            mGroups.Add(new CLIQAPIGroupInformation() { IDSystem = idSystem, FCode = fCode, Group = group, SID = sid, KGR = kgr });
        }

        public CLIQAPIGroupInformation GetGroup(int idSystem, CLIQAPIFCode fCode, int group)
        {
            // Returns null when no group matches all three values.
            return mGroups.FirstOrDefault(g => g.IDSystem == idSystem && g.FCode == fCode && g.Group == group);
        }

        public ObservableCollection<CLIQAPIGroupInformation> GetGroupsBySystem(int idSystem)
        {
            // A new collection on every call, so adding to or removing from it does not change
            // mGroups; the group objects themselves are shared.
            return new ObservableCollection<CLIQAPIGroupInformation>(mGroups.Where(g => g.IDSystem == idSystem));
        }

        public void CreateSystemKey(int idSystem, int idSystemKey, CLIQAPIFCode fCode, int group, int uid, CLIQAPISystemKeyStatus status, ProtectedBytes kswid, ProtectedBytes kswidPwd, ProtectedBytes pin, ProtectedBytes puk, ProtectedBytes kUpdate)
        {
            mSystemKeys.Add(new CLIQAPISystemKeyInformationExtended()
            {
                IDSystem = idSystem, IDSystemKey = idSystemKey, FCode = fCode, Group = group, UID = uid, Status = status,
                Kswid = kswid, KSWIDPWD = kswidPwd, PIN = pin, PUK = puk, KUpdate = kUpdate
            });
        }

        public ObservableCollection<CLIQAPISystemKeyInformationExtended> GetSystemKeysBySystem(int idSystem)
        {
            return new ObservableCollection<CLIQAPISystemKeyInformationExtended>(mSystemKeys.Where(k => k.IDSystem == idSystem));
        }

        public void CreateCryptoKey(int idSystem, int idSystemKey, int idFile, ProtectedBytes key)
        {
            mCryptoKeys.Add(new KeyValuePair<int, CLIQAPICryptoKeyInformation>(idSystem, new CLIQAPICryptoKeyInformation() { IDSystemKey = idSystemKey, IDFile = idFile, Key = key }));
        }

        public ProtectedBytes GetCryptoKey(int idSystem, int idSystemKey, int idFile)
        {
            // Builds the system's whole crypto key collection, then searches it. If two keys share
            // idSystemKey and idFile, the one added first wins. The ?. yields null when none
            // match.
            return GetCryptoKeysBySystem(idSystem).FirstOrDefault(k => k.IDSystemKey == idSystemKey && k.IDFile == idFile)?.Key;
        }

        public ObservableCollection<CLIQAPICryptoKeyInformation> GetCryptoKeysBySystem(int idSystem)
        {
            // Filters on the pair's Key, the system ID, and returns only the info values.
            return new ObservableCollection<CLIQAPICryptoKeyInformation>(mCryptoKeys.Where(k => k.Key == idSystem).Select(k => k.Value));
        }

        public void CreateRandomModifier(int idSystem, int idFile, ProtectedBytes keyModifier, ProtectedBytes mac)
        {
            // Stored like the crypto keys, with the system ID as the pair's Key; a repeated idFile
            // adds a second entry.
            mRandomModifiers.Add(new KeyValuePair<int, CLIQAPIRandomModifierInformation>(idSystem, new CLIQAPIRandomModifierInformation() { IDFile = idFile, KeyModifier = keyModifier, MAC = mac }));
        }

        public CLIQAPIRandomModifierInformation GetRandomModifier(int idSystem, int idFile)
        {
            // Returns the first modifier added for idFile in that system, or null if there is
            // none.
            return GetRandomModifiersBySystem(idSystem).FirstOrDefault(m => m.IDFile == idFile);
        }

        public ObservableCollection<CLIQAPIRandomModifierInformation> GetRandomModifiersBySystem(int idSystem)
        {
            return new ObservableCollection<CLIQAPIRandomModifierInformation>(mRandomModifiers.Where(m => m.Key == idSystem).Select(m => m.Value));
        }
    }

    // @endcond
}
