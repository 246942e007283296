/*
 * Keeps the hand-ins of every system in memory for demo mode through one DemoRows store. They can
 * be added, read one at a time or per system, and deleted only per system.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the HandIn class in demo mode: keeps the hand-ins in memory.
    /// </summary>
    public class HandInsDemoTransceiver : HandInsTransceiver, IHandInsTransceiver
    {
        private readonly DemoRows<HandIn, int> mRows = new DemoRows<HandIn, int>();

        public HandInsDemoTransceiver() : base()
        {

        }

        public void CreateHandIn(HandIn handIn)
        {
            // Unlike the other Create methods, whatever Save returns is dropped and nothing goes
            // back to the caller.
            mRows.Save(handIn);
        }

        public HandIn GetHandInByID(int idSystem, int id)
        {
            // Looks a hand-in up by both its system ID and its own ID.
            return mRows.Get(idSystem, id);
        }

        public ObservableCollection<HandIn> GetHandInsBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public void DeleteHandInsBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }
    }

    // @endcond
}
