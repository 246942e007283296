/*
 * Holds a PIN string and a PUK string for the current CKey; the constructor gives both fixed
 * defaults, and they can be set freely afterwards.
 */
namespace ElvoTor.Context
{
    public sealed class ProgramContextDemo
    {
        private string _CurrentCKeyPIN;

        private string _CurrentCKeyPUK;

        public ProgramContextDemo()
        {
            // Assigned through the property setters, so neither backing field starts null.
            CurrentCKeyPIN = "000000";

            CurrentCKeyPUK = "123456789012";
        }

        public string CurrentCKeyPIN
        {
            get
            {
                return _CurrentCKeyPIN;
            }

            set
            {
                _CurrentCKeyPIN = value;
            }
        }

        public string CurrentCKeyPUK
        {
            get
            {
                return _CurrentCKeyPUK;
            }

            set
            {
                _CurrentCKeyPUK = value;
            }
        }
    }
}
