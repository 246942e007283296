/*
 * Progress message that ApplyDBUpdates sends after each update is saved as applied. It carries the
 * running count and the batch total: with five pending updates, the third one sends 3 and 5.
 */
using ElvoTor.Managers.Messages.DataModel;



namespace ElvoTor.Managers.DBUpdates.Messages
{
    public class DBUpdateAppliedMessage : MessageBase
    {
        public DBUpdateAppliedMessage(int numDBUpdatesApplied, int totalDBUpdatesToApply)
        {
            NumberOfDBUpdatesApplied = numDBUpdatesApplied;
            NumberOfDBUpdatesToApply = totalDBUpdatesToApply;
        }

        public int NumberOfDBUpdatesApplied { get; private set; }
        public int NumberOfDBUpdatesToApply { get; private set; }
    }
}
