/*
 * Reads and writes the C-Keys of a system. A single key can be found by its CLIQ group and UID,
 * and there is a check on whether a user holds any key.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// C-Keys of a system.
    /// </summary>
    public interface ICKeysTransceiver
    {
        CKey CreateCKey(CKey cKey);
        void UpdateCKey(CKey cKey);
        ObservableCollection<CKey> GetCKeysBySystem(int idSystem);
        CKey GetCKeyByCLIQOIdentity(int idSystem, int cliqGroup, int cliqUID);
        /// <summary>
        /// The user ID comes before the system ID here.
        /// </summary>
        bool HasCKeysInPossessionByUser(int idUser, int idSystem);
        void DeleteCKeysBySystem(int idSystem);
    }
}
