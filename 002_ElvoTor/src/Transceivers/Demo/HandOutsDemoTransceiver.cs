/*
 * Keeps the hand-outs of every system in memory for demo mode through one DemoRows store. Create
 * and update share Save, and single rows are read by system and ID. Hand-outs are deleted only per
 * system, never one by one.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the HandOut class in demo mode: keeps the hand-outs in memory.
    /// </summary>
    public class HandOutsDemoTransceiver : HandOutsTransceiver, IHandOutsTransceiver
    {
        private readonly DemoRows<HandOut, int> mRows = new DemoRows<HandOut, int>();

        public HandOutsDemoTransceiver() : base()
        {

        }

        public HandOut CreateHandOut(HandOut handOut)
        {
            return mRows.Save(handOut);
        }

        public void UpdateHandOut(HandOut handOut)
        {
            mRows.Save(handOut);
        }

        public HandOut GetHandOutByID(int idSystem, int id)
        {
            // Both IDs are needed because rows are addressed by system ID plus hand-out ID.
            return mRows.Get(idSystem, id);
        }

        public ObservableCollection<HandOut> GetHandOutsBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public void DeleteHandOutsBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }
    }

    // @endcond
}
