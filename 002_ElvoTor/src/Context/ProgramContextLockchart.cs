/*
 * Tracks lockchart editing state: the edit mode, whether a dynamic key is being programmed
 * automatically, the key being edited, and whether the lockchart is in edit mode. Only
 * LockchartEditMode and ProgrammingDynamicKeyAutomatically raise change notifications; the other
 * two setters store silently.
 */
using ElvoTor.DataModel;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils.Base;

namespace ElvoTor.Context
{
    public class ProgramContextLockchart : PropertyChangedNotifier
    {
        private LockchartEditMode _LockchartEditMode;

        private bool _ProgrammingDynamicKeyAutomatically;

        private ElectronicKey _KeyBeingEdited;

        private bool _LockchartInEditMode;

        public ProgramContextLockchart()
        {
            // Sets the flag to false explicitly; this setter does not call Changed, so no
            // notification is raised.
            LockchartInEditMode = false;
        }

        public LockchartEditMode LockchartEditMode
        {
            get
            {
                return _LockchartEditMode;
            }

            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                _LockchartEditMode = value;

                Changed("LockchartEditMode");
            }
        }

        public bool ProgrammingDynamicKeyAutomatically
        {
            get
            {
                return _ProgrammingDynamicKeyAutomatically;
            }

            set
            {
                // Returns early on an equal value, so assigning the same flag twice raises only
                // one notification.
                if (_ProgrammingDynamicKeyAutomatically == value)
                    return;

                _ProgrammingDynamicKeyAutomatically = value;

                Changed("ProgrammingDynamicKeyAutomatically");
            }
        }

        public ElectronicKey KeyBeingEdited
        {
            get
            {
                return _KeyBeingEdited;
            }

            set
            {
                _KeyBeingEdited = value;
            }
        }

        public bool LockchartInEditMode
        {
            get
            {
                return _LockchartInEditMode;
            }

            set
            {
                _LockchartInEditMode = value;
            }
        }
    }
}
