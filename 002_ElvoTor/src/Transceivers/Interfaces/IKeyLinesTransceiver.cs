/*
 * Declares storage of the key lines of a system, which can be deleted one at a time or per system.
 */
using ElvoTor.DataModel;
using System.Collections.ObjectModel;

namespace ElvoTor.Transceivers.Interfaces
{
    /// <summary>
    /// Key lines of a system.
    /// </summary>
    public interface IKeyLinesTransceiver
    {
        ObservableCollection<KeyLine> GetKeyLinesBySystem(int idSystem);
        KeyLine CreateKeyLine(KeyLine keyLine);
        void UpdateKeyLine(KeyLine keyLine);
        void DeleteKeyLine(KeyLine keyLine);
        void DeleteKeyLinesBySystem(int idSystem);
    }
}
