/*
 * Holds one flag, ForceCKeyPinBecauseIdle, which starts false and is read and set as a plain
 * property without change notification.
 */
namespace ElvoTor.Context
{
    public sealed class ProgramContextSecurity
    {
        private bool _ForceCKeyPinBecauseIdle;

        public ProgramContextSecurity()
        {
        }

        public bool ForceCKeyPinBecauseIdle
        {
            get
            {
                return _ForceCKeyPinBecauseIdle;
            }

            set
            {
                _ForceCKeyPinBecauseIdle = value;
            }
        }
    }
}
