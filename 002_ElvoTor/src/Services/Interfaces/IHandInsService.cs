/*
 * Declares a hand-in contract per system: list, create, fetch by id, delete all for a system and
 * reset; no update or single delete is declared.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Services.Interfaces
{
    public interface IHandInsService
    {
        bool DataLoaded { get; set; }
        ObservableCollection<HandIn> GetHandIns(int idSystem);
        void CreateHandIn(HandIn handIn);
        HandIn GetHandInByID(int idSystem, int id);
        void DeleteHandInsBySystem(int idSystem);
        void Reset(int idSystem);
    }
}
