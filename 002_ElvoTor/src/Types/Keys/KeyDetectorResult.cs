using ElvoTor.DataModel;

namespace ElvoTor.Types.Keys
{
    /// <summary>
    /// What the key detector found: the key it had before, the key it has now and the change.
    /// </summary>
    public class KeyDetectorResult
    {
        public KeyDetectorResult(ElectronicKey previousKey, ElectronicKey currentKey, KeyDetectorStatus status)
        {
            PreviousKey = previousKey;
            CurrentKey = currentKey;
            Status = status;
        }

        public ElectronicKey PreviousKey { get; private set; }

        public ElectronicKey CurrentKey { get; private set; }

        public KeyDetectorStatus Status { get; private set; }
    }
}
