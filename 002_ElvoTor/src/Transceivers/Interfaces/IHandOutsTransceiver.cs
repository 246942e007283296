/*
 * Declares storage of key hand-outs, read by system and ID or listed per system; unlike hand-ins,
 * hand-outs also have an update.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Hand-outs of keys.
    /// </summary>
    public interface IHandOutsTransceiver
    {
        HandOut CreateHandOut(HandOut handOut);
        void UpdateHandOut(HandOut handOut);
        HandOut GetHandOutByID(int idSystem, int id);
        ObservableCollection<HandOut> GetHandOutsBySystem(int idSystem);
        void DeleteHandOutsBySystem(int idSystem);
    }
}
