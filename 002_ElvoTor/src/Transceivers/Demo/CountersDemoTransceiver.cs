using ElvoTor.DataModel;
using ElvoTor.Transceivers.DatabaseTransceivers;
using ElvoTor.Transceivers.Interfaces;

namespace ElvoTor.Transceivers.Demo
{
    // @cond HIDDEN_SYMBOLS

    /// <summary>
    /// Transceiver responsible for the Counters class in demo mode: keeps the counters in memory,
    /// both starting at 1 until some are created.
    /// </summary>
    public class CountersDemoTransceiver : CountersTransceiver, ICountersTransceiver
    {
        private Counters mCounters;

        public CountersDemoTransceiver() : base()
        {

        }

        public void CreateCounters(Counters counters)
        {
            mCounters = new Counters() { NextEmployeeNumber = counters.NextEmployeeNumber, NextVisitorNumber = counters.NextVisitorNumber };
        }

        public void UpdateCounters(Counters counters)
        {
            CreateCounters(counters);
        }

        public Counters GetCounters()
        {
            if (mCounters == null)
            {
                CreateCounters(new Counters() { NextEmployeeNumber = 1, NextVisitorNumber = 1 });
            }

            return new Counters() { NextEmployeeNumber = mCounters.NextEmployeeNumber, NextVisitorNumber = mCounters.NextVisitorNumber };
        }

        public void DeleteCounters()
        {
            mCounters = null;
        }
    }

    // @endcond
}
