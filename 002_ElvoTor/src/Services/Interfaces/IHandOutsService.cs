/*
 * Declares a hand-out contract per system: list all, list by key via HandOutKeyType and key id,
 * create, update, fetch by id, delete all for a system and reset.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.HandOutIn;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IHandOutsService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<HandOut> GetHandOuts(int idSystem);
        ObservableCollection<HandOut> GetHandOutsByElement(int idSystem, HandOutKeyType keyType, int idKey);
        void CreateHandOut(HandOut handOut);
        void UpdateHandOut(HandOut handOut);
        HandOut GetHandOutByID(int idSystem, int id);
        void DeleteHandOutsBySystem(int idSystem);
        void Reset(int idSystem);
    }
}
