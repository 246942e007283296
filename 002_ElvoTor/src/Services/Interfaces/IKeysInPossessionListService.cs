/*
 * Declares a keys-in-possession list contract keyed by system, person and user ids: a full list, a
 * list for marking keys lost, a bool check and a reset.
 */
using ElvoTor.DataModel.Lists.KeysInPossessionList;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IKeysInPossessionListService
    {
        bool DataLoaded { get; }
        ObservableCollection<KeysInPossessionListItemAdapter> GetKeysInPossessionListBySystem(int idSystem, int idPerson, int idUser);
        ObservableCollection<KeysInPossessionListItemAdapter> GetKeysInPossessionToMarkAsLostBySystem(int idSystem, int idPerson, int idUser);
        bool HasKeysInPossession(int idPerson, int idUser, int idSystem);
        void Reset(int idSystem);
    }
}
