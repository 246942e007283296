/*
 * Declares storage of key hand-ins, read by system and ID or listed per system; CreateHandIn
 * returns nothing, unlike CreateHandOut.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Hand-ins of keys.
    /// </summary>
    public interface IHandInsTransceiver
    {
        void CreateHandIn(HandIn handIn);
        HandIn GetHandInByID(int idSystem, int id);
        ObservableCollection<HandIn> GetHandInsBySystem(int idSystem);
        void DeleteHandInsBySystem(int idSystem);
    }
}
