/*
 * Declares storage of CLIQ key material for each system: system and software information, groups,
 * system keys, per-file crypto keys and random modifiers. Each record is keyed first by idSystem
 * and below that by F code, group, UID or file ID. Secret values pass only as ProtectedBytes, both
 * into the create calls and out of GetCryptoKey. Reads return one entity or an
 * ObservableCollection covering a whole system. DeleteSystem is the only delete, and system keys
 * have DisableSystemKey instead.
 */
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Keys and secrets of the CLIQ systems, groups, system keys and software.
    /// </summary>
    public interface ICLIQAPITransceiver
    {
        void CreateSystemInformation(int idSystem, CLIQAPIAACompany aaCompany, string mks, CLIQAPISystemType systemType, ProtectedBytes kdm, ProtectedBytes kdes);

        CLIQAPISoftwareInformation GetSoftwareInformation(int idSystem);
        CLIQAPISystemInformation GetSystemInformation(int idSystem);
        void DeleteSystem(int idSystem);

        void CreateSoftwareInformation(int idSystem, CLIQAPIAACompany aaCompany, CLIQAPIFCode swFCode, ProtectedBytes kpwd);

        void CreateGroup(int idSystem, CLIQAPIFCode fCode, int group, ProtectedBytes sid, ProtectedBytes kgr);

        CLIQAPIGroupInformation GetGroup(int idSystem, CLIQAPIFCode fCode, int group);

        ObservableCollection<CLIQAPIGroupInformation> GetGroupsBySystem(int idSystem);

        /// <summary>
        /// Takes both idSystemKey and the group and uid pair, but DisableSystemKey later picks the
        /// key by group and uid within the system, not by idSystemKey.
        /// </summary>
        void CreateSystemKey(int idSystem, int idSystemKey, CLIQAPIFCode fCode, int group, int uid, CLIQAPISystemKeyStatus status, ProtectedBytes kswid, ProtectedBytes kswidPwd, ProtectedBytes pin, ProtectedBytes puk, ProtectedBytes kUpdate);

        ObservableCollection<CLIQAPISystemKeyInformationExtended> GetSystemKeysBySystem(int idSystem);
        void DisableSystemKey(int idSystem, int group, int uid);

        /// <summary>
        /// Crypto keys are addressed by system, system key and file ID, the same three values
        /// CreateCryptoKey takes.
        /// </summary>
        ProtectedBytes GetCryptoKey(int idSystem, int idSystemKey, int idFile);

        ObservableCollection<CLIQAPICryptoKeyInformation> GetCryptoKeysBySystem(int idSystem);

        void CreateCryptoKey(int idSystem, int idSystemKey, int idFile, ProtectedBytes key);

        CLIQAPIRandomModifierInformation GetRandomModifier(int idSystem, int idFile);

        ObservableCollection<CLIQAPIRandomModifierInformation> GetRandomModifiersBySystem(int idSystem);

        void CreateRandomModifier(int idSystem, int idFile, ProtectedBytes keyModifier, ProtectedBytes mac);

        /// <summary>
        /// This call and EnableAESSystemsMKSIndex take no arguments, so unlike every other member
        /// here they are not bound to one system.
        /// </summary>
        void DisableAESSystemsMKSIndex();

        void EnableAESSystemsMKSIndex();
    }
}
