/*
 * Keeps the key lines of every system in memory for demo mode by passing each call to one DemoRows
 * store. Create and update both call Save, and create also returns what Save gives back.
 */
using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the KeyLine class in demo mode: keeps the key lines in memory.
    /// </summary>
    public class KeyLinesDemoTransceiver : KeyLinesTransceiver, IKeyLinesTransceiver
    {
        private readonly DemoRows<KeyLine, int> mRows = new DemoRows<KeyLine, int>();

        public KeyLinesDemoTransceiver() : base()
        {

        }

        public ObservableCollection<KeyLine> GetKeyLinesBySystem(int idSystem)
        {
            return mRows.GetBySystem(idSystem);
        }

        public KeyLine CreateKeyLine(KeyLine keyLine)
        {
            return mRows.Save(keyLine);
        }

        public void UpdateKeyLine(KeyLine keyLine)
        {
            mRows.Save(keyLine);
        }

        public void DeleteKeyLinesBySystem(int idSystem)
        {
            mRows.DeleteBySystem(idSystem);
        }

        public void DeleteKeyLine(KeyLine keyLine)
        {
            // Only IDSystem and ID of the passed key line are used to find the row to delete.
            mRows.Delete(keyLine.IDSystem, keyLine.ID);
        }
    }

    // @endcond
}
