/*
 * Bundles three independent copy flags, for accesses, validity and schedule, taken in that
 * argument order at construction; each can be true or false regardless of the others.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost
{
    public class BrokenLostOptionsParameter : ParameterBase
    {
        public BrokenLostOptionsParameter(bool copyAccesses, bool copyValidity, bool copySchedule)
        {
            CopyAccesses = copyAccesses;
            CopyValidity = copyValidity;
            CopySchedule = copySchedule;
        }

        public bool CopyAccesses { get; internal set; }
        public bool CopyValidity { get; internal set; }
        public bool CopySchedule { get; internal set; }
    }
}
