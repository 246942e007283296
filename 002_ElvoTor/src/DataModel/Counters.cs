/*
 * Entity holding the next employee and visitor numbers. It only stores them: it never advances
 * either counter itself, so the caller both takes a number and writes back the next one.
 */
using ElvoTor.DataModel.Base;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Next free employee and visitor numbers, shared by all the systems.
    /// </summary>
    public class Counters : Entity
    {
        /// <summary>
        /// Both counters start at 0, and any int is accepted, negative included.
        /// </summary>
        private int _nextEmployeeNumber;
        private int _nextVisitorNumber;

        public Counters() : base()
        {
        }

        public int NextEmployeeNumber
        {
            get { return _nextEmployeeNumber; }
            set
            {
                if (_nextEmployeeNumber == value)
                    return;
                _nextEmployeeNumber = value;
                Changed(nameof(NextEmployeeNumber));
            }
        }

        public int NextVisitorNumber
        {
            get { return _nextVisitorNumber; }
            set
            {
                // Setting the number it already holds calls no Changed.
                if (_nextVisitorNumber == value)
                    return;
                _nextVisitorNumber = value;
                Changed(nameof(NextVisitorNumber));
            }
        }
    }
}
