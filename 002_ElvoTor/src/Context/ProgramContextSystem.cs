/*
 * Holds the currently selected system and raises a CurrentSystem change notification on every
 * assignment, including repeats. The commands read its ID and SystemNumber, so it must be set
 * before they run.
 */
using ElvoTor.DataModel;
using ElvoTor.Utils.Base;

namespace ElvoTor.Context
{
    public class ProgramContextSystem : PropertyChangedNotifier
    {
        private SystemData _CurrentSystem;

        public ProgramContextSystem()
        {
        }

        public SystemData CurrentSystem
        {
            get
            {
                return _CurrentSystem;
            }

            set
            {
                _CurrentSystem = value;

                Changed("CurrentSystem");
            }
        }
    }
}
